/*
 * Chases the player along A* paths from a Seeker with a four-state machine. Paths are requested at
 * Start and at most every repathRate seconds while chasing. They arrive asynchronously in
 * OnPathComplete, which replaces the path and resets the waypoint index. Movement is the
 * CharacterController pushing forward along the facing; the path only steers rotation. Damage
 * switches to Recover for recoverTime seconds before chasing again.
 */
using UnityEngine;
using Pathfinding;

[RequireComponent(typeof(CharacterController))]
public class EnemyWalkAIAstar : MonoBehaviour {
	
	public enum State
	{
		Chase,
		Attack,
		Recover,
		Idle
	}
	
	public Animator anim;
	
	private CharacterController controller;
	
	public State state;
	public float attackRange = 1f;
	public float noticeRange = 30f;
	
	public float recoverTime = 0.5f;
	private float recStartTime;
	
	public float rotationSpeed = 20f;
	public float speed = 30f;
	
	private Seeker seeker;
	
	public Path path;

	public float nextWaypointDistance = 3f;
	public float gravity = 20;	

	private int currentWaypoint = 0;
	
	public float repathRate = 0.5f;
	/// <summary>
	/// Starts far in the past so the first Chase frame replans at once.
	/// </summary>
	public float lastRepath = -999;
	
	public float distance;
	
	private GameObject target;		
	
	void Start () {
		
		seeker = GetComponent<Seeker>();		
		
		state = State.Chase;
		controller = GetComponent<CharacterController>();
        target = GameObject.FindGameObjectWithTag("Player");
		
		anim = GetComponent<Animator>();
		GetComponent<EnemyHealth>().OnDamage += TakeDamage;
		
		if(anim)
		{
			// tacke damage
			anim.SetLayerWeight(2, 1f);
		}	
		
		// start a new path to the target
		seeker.StartPath(transform.position, target.transform.position, OnPathComplete);
	}
	
	/// <summary>
	/// Failed paths are ignored and the previous path is kept. Waypoint 1 is used because index 0
	/// is where the path started.
	/// </summary>
	public void OnPathComplete (Path p) {	
		if (!p.error) {
			path = p;			
			currentWaypoint = 1;
		}		
	}
	
	private void TakeDamage(GameObject g, Vector3 pos)
	{
		state = State.Recover;
		
		recStartTime = Time.timeSinceLevelLoad;
		
		if(anim)
		{
			anim.SetBool("Hurting", true);	
		}
	}
	
	void Update () {
		
		Vector3 targetPos = target.transform.position;
		
		if(anim)
		{
			anim.SetBool("Hurting", false);	
		}
		
		float distance = Vector3.Distance(target.transform.position, transform.position);
		this.distance = distance;
		
        Vector3 finalSpeed = transform.forward*speed;
		
		switch(state)
		{
		case State.Chase:
		{	
			// Replans at most every repathRate seconds, 0.5 by default, also while no path has
			// come yet; results arrive later through OnPathComplete.
			if(Time.timeSinceLevelLoad > lastRepath + repathRate)
			{
				// start a new path to the target
				seeker.StartPath(transform.position, target.transform.position, OnPathComplete);
				lastRepath = Time.timeSinceLevelLoad;
			}

			if(path != null)
            {
            	// Advances to the next waypoint once within nextWaypointDistance, 3 by default,
            	// and stops at the last index.
            	if(Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
            	{
            		if(currentWaypoint < path.vectorPath.Count - 1)
            		{
            			currentWaypoint++;
            		}
            	}            
            	
				// Steers toward the current waypoint flattened to the enemy's height. With no path
				// yet it keeps its rotation.
				transform.rotation = Quaternion.Slerp(transform.rotation, 
                    Quaternion.LookRotation(new Vector3(path.vectorPath[currentWaypoint].x, transform.position.y, path.vectorPath[currentWaypoint].z)-transform.position), rotationSpeed*Time.deltaTime);
			}
			
			// Within attackRange it switches to Attack.
			if(distance < attackRange){
				
				state = State.Attack;
				
			}else if(distance < attackRange)
            {
                state = State.Idle;
            }
			
			if(anim)
			{
				anim.SetFloat("Speed", 1);
			}
				
			break;
		}
		case State.Attack:
		{			
			if(anim)
			{
				anim.SetFloat("Speed", 0);
			}
			
			transform.rotation = Quaternion.Slerp(transform.rotation, 
									Quaternion.LookRotation(new Vector3(targetPos.x, transform.position.y, targetPos.z)-transform.position), rotationSpeed*Time.deltaTime);
			
		
			// Leaving attack range goes to Recover and starts its timer.
			if(distance > attackRange)
			{
				state = State.Recover;
				recStartTime = Time.timeSinceLevelLoad;
			}
			break;
		}
		case State.Recover:
		{
				
			if(anim)
			{
				anim.SetFloat("Speed", 0);
			}
			
			// Example: recoverTime 0.5 set at 4 s resumes Chase after 4.5 s.
			if(recStartTime + recoverTime < Time.timeSinceLevelLoad)
			{
				state = State.Chase;
			}
			
			break;
		}
        case State.Idle:
        {
			transform.rotation = Quaternion.Slerp(transform.rotation,
                                    Quaternion.LookRotation(new Vector3(targetPos.x, transform.position.y, targetPos.z) - transform.position), rotationSpeed * Time.deltaTime);

			
			if(anim)
			{
				anim.SetFloat("Speed", 0);
			}
			
			// Idle returns to Chase once the player is beyond attackRange.
			if(distance > attackRange)
			{
				state = State.Chase;
			}			
            break;
        }
		}		
		
		// Vertical speed is fixed at -gravity*5, so -100 by default.
		finalSpeed.y = -gravity * 5;
		
		// Chase and Recover move; Attack and Idle only rotate.
		if(state != State.Attack && state != State.Idle)
		controller.Move(finalSpeed*Time.deltaTime);
	}
}
