/*
 * Drives an enemy through three states: Seeking follows a Seeker path toward the object tagged
 * Player and watches for it with a forward ray, Charging rushes straight ahead until a grid of
 * short rays hits an obstacle or the time limit passes, and Resting slides backward with fading
 * speed before seeking again. Awake has to run before Start, because Start requests the first path
 * to the target that Awake found. OnPathComplete hands each finished path to Update, which asks
 * for a new one every repathRate seconds while seeking.
 */
using UnityEngine;
using Pathfinding;

public class ChargerAI : MonoBehaviour
{
	public float movementSpeed = 10f;
	public float chargeSpeed = 30f;
	public float attackRange = 10f;
	public float rotationSpeed = 5f;
	public float maxChargeDuration = 5f;
	public float restDuration = 1f;
	public float eyeGridSide = 1f;
	public int eyeGridSteps = 3;
	public Transform eye;
	
	private Transform target;
	enum State {Seeking, Charging, Resting};
	int layerMask;
	CharacterController controller;
	float chargeStartTime;
	float restStartTime;
	State state;
	Vector3 velocity;
	public ParticleSystem particles;
	
	//pathfinding
	Seeker seeker;
	public float repathRate = 0.5f;
	public float lastRepath = 0;
	int currentWaypoint = 0;
	public float nextWaypointDistance = 3;
	private Path path;
	bool canCharge;
	
	void Awake ()
	{
		controller = this.GetComponent<CharacterController>();
		layerMask = Helpers.layerMaskObstaclesAndPlayer;
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void Start ()
	{
		seeker = GetComponent<Seeker> ();

		seeker.StartPath (this.transform.position, target.transform.position, OnPathComplete);
	}
	
	/// <summary>
	/// Callback for every path request. A failed search keeps the previous path, and steering
	/// restarts at index 1 of each new path.
	/// </summary>
	public void OnPathComplete(Path p) {
		if (!p.error) {
			path = p;
	
			//Reset the waypoint counter
			currentWaypoint = 1;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		float distance = Vector3.Distance(this.transform.position,target.position);
		float stepSize = eyeGridSide / eyeGridSteps;
		// canCharge is cleared on every seeking frame and can only be set on every fifth frame, so
		// a charge can start on at most one frame in five.
		if (state == State.Seeking) {
			canCharge = false;
			if (Time.frameCount % 5 == 0){
				// Only layer 10 is hit, so colliders on other layers do not block this sight ray.
				int playerMask = 1 << 10;
				for(int i = 0; i < eyeGridSteps; i++){
					for(int j = 0; j < eyeGridSteps; j++){
						RaycastHit hit;
						if(Physics.Raycast(new Ray(eye.position,eye.forward),out hit,attackRange,playerMask)) {
								canCharge = true;
								break;
						}
					}
				}
			}		
			
			if(canCharge){
				chargeStartTime = Time.timeSinceLevelLoad;
				state = State.Charging;
			}else{
				//perform repath
				if (Time.timeSinceLevelLoad > lastRepath + repathRate) {
					seeker.StartPath(this.transform.position,target.transform.position,OnPathComplete);
					lastRepath = Time.timeSinceLevelLoad;
				}
			
				if (path != null) {
			
					// Moves on to the next waypoint once within nextWaypointDistance, and stops at
					// the last one so the index stays inside vectorPath.
					if (Vector3.Distance(this.transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance) {
						if (currentWaypoint < path.vectorPath.Count-1) currentWaypoint++;
					}
					
					// The look target is flattened to this object's height so it only turns around
					// the vertical axis, easing by rotationSpeed times the frame time.
					this.transform.rotation = Quaternion.Slerp(this.transform.rotation,Quaternion.LookRotation(new Vector3(path.vectorPath[currentWaypoint].x,this.transform.position.y,path.vectorPath[currentWaypoint].z) - this.transform.position),rotationSpeed*Time.deltaTime);
				}
				// Movement always follows the current facing, so turning is what steers.
				// SimpleMove takes speed in units per second and applies gravity itself.
				controller.SimpleMove(this.transform.forward * movementSpeed);
			}
		}
		else if (state == State.Charging) {
			particles.Emit(1);
			controller.SimpleMove(this.transform.forward * chargeSpeed);
			bool hitObstacle = false;
			for(int i = 0; i < eyeGridSteps; i++){
					for(int j = 0; j < eyeGridSteps; j++){
						// Each ray starts at the centre of one cell of a square grid eyeGridSide
						// wide, offset on world x and y around the eye. Side 1 with 3 steps gives
						// a step of 0.333 and offsets of -0.333, 0 and 0.333. Each ray is 1 unit
						// long.
						if(Physics.Raycast(new Vector3(eye.position.x + stepSize * i - eyeGridSide / 2 + stepSize/2,eye.position.y + stepSize *  j- eyeGridSide / 2 + stepSize/2, eye.position.z),eye.forward,1f,layerMask)) {
								hitObstacle = true;
								break;
						}
					}
				}
			if((hitObstacle || chargeStartTime + maxChargeDuration < Time.timeSinceLevelLoad)){
				state = State.Resting;
				restStartTime = Time.timeSinceLevelLoad;
				// The bounce velocity points opposite to the charge.
				velocity = -transform.forward * movementSpeed;
			}
		}
		else if (state == State.Resting){
			//bounce back
			if (restStartTime + restDuration < Time.timeSinceLevelLoad){
				state = State.Seeking;
			}
			controller.SimpleMove(velocity);
			// The bounce is multiplied by 0.95 on every frame of rest, so after 10 frames it is
			// about 60 percent of movementSpeed.
			velocity = velocity * 0.95f;
		}
	}
	
	/// <summary>
	/// Draws the same grid of rays used while charging, so the eye can be placed in the editor.
	/// </summary>
	void OnDrawGizmos(){
		float stepSize = eyeGridSide / eyeGridSteps;
		for(int i = 0; i < eyeGridSteps; i++){
			for(int j = 0; j < eyeGridSteps; j++){
				Gizmos.color = Color.red;
				Gizmos.DrawRay(new Vector3(eye.position.x + stepSize * i - eyeGridSide / 2 + stepSize/2,eye.position.y + stepSize *  j- eyeGridSide / 2 + stepSize/2, eye.position.z),eye.forward);
			}
		}
	}
}
