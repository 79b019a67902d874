using UnityEngine;
using Pathfinding;

public class WanderingAI : MonoBehaviour {
    public Animator anim;
	enum State{Moving, Waiting, Choosing};
	public float changeDirectionRange = 2;
	public float speed = 10;
	public float rotSpeed = 2;
	public float scatter = 0.1f;
    public float waitDuration = 2;
    public float throwForce = 10f;
	public float nextWaypointDistance = 3;
	float shootTime;
	public GameObject ball;
	State state = State.Choosing;
	CharacterController controller;
	GameObject target;
    private Vector3 targetPosition = new Vector3();
    private Vector3 dir = new Vector3();

    private Vector3 ballPos;
    GameObject player;

    //The calculated path
    Path path;

    private Seeker seeker;

    //The waypoint we are currently visiting on the path
    private int currentWaypoint = 0;

    float dist;

	// Use this for initialization
    void Start()
    {
		//Get a reference to the Seeker component we added earlier
        seeker = GetComponent<Seeker>();
        // The ball's offset is saved before detaching it, so it can be reset to the same spot next
        // to this enemy.
        ballPos = ball.transform.localPosition;
        ball.transform.parent = null;
		controller = GetComponent<CharacterController>();
		player = GameObject.FindGameObjectWithTag("Player");
		target = ball;
    }

	//Handles the callback from the seeker asking it to evaluate the path we got.
	//Store the path if it has no errors
	public void OnPathComplete(Path p)
	{
		if (!p.error) {
			path = p;
			//Reset the waypoint counter
			currentWaypoint = 1;
		}
	}

	// Update is called once per frame
	void Update () {
			switch(state) {
				case State.Moving:
					if (path != null)
					{
						dist = Vector3.Distance(transform.position, path.vectorPath[path.vectorPath.Count-1]);
						// Advances only while not on the last waypoint, so the index stays in
						// range.
						if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance && currentWaypoint < path.vectorPath.Count - 1){
							currentWaypoint++;
						}
						//Calculate the direction we must move and save it so we can move if our path is re-evaluated
						
						Vector3 newD = new Vector3(path.vectorPath[currentWaypoint].x, transform.position.y, path.vectorPath[currentWaypoint].z);
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newD - transform.position), 7*Time.deltaTime); 
						Vector3 add = transform.forward*speed;
						//Choose a new direction once we are close to the end of the path
						if(dist < changeDirectionRange) {
							if (anim != null)
								anim.SetFloat("Speed", 0);
							state = State.Choosing;
							ball.transform.position = transform.position + ballPos;

						} else {       //Otherwise move towards the end of the path
                            if (anim != null)
								anim.SetFloat("Speed", 1);
							// SimpleMove takes speed per second and applies gravity itself.
							controller.SimpleMove(add);
						}
					}
				break;
				case State.Choosing:
					//We will use this layer mask once we head a random direction
					int layerMask = Helpers.layerMaskObstacles;
					Vector3 throwDirection = Vector3.zero;
					int tries = 0;
					
					do {
	                   // Random flat direction tilted slightly upward; it samples until a 10-unit ray
	                   // from the ball hits nothing, or throws the 30th direction anyway.
	                   throwDirection = new Vector3(Random.insideUnitCircle.x, 0.1f, Random.insideUnitCircle.y).normalized;
					} while(Physics.Raycast(transform.position + ballPos, throwDirection, 10, layerMask) && ++tries < 30);

					ball.rigidbody.AddForce(throwDirection*throwForce, ForceMode.Impulse);
					shootTime = Time.timeSinceLevelLoad;
					state = State.Waiting;
				break;
				case State.Waiting:
					if (shootTime + waitDuration < Time.timeSinceLevelLoad) {
						//Start a new path to the targetPosition, call the the OnPathComplete function
						//when the path has been calculated (which may take a few frames depending on the complexity)
						path = null;
						seeker.StartPath(transform.position, target.transform.position, OnPathComplete);
						// Moving waits until the new path arrives.
						state = State.Moving;
					}
				break;
				default:
				break;
			}
	}
}
