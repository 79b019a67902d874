/*
 * Moves a ground enemy toward the player with a grid Navigator and a four-state machine. Start
 * needs objects tagged DynamicAIGrid and Player, plus GridPosition, Navigator and EnemyHealth
 * components. Damage sends it to Recover for recoverTime seconds, after which it chases again. The
 * body is pushed along its facing by the CharacterController, and the states only choose rotation,
 * animation and whether that push happens.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class EnemyWalkAI : MonoBehaviour {
	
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
	
	

	public float nextWaypointDistance = 3f;
	public float gravity = 20;	
	
	public float distance;
	
	private GameObject target;		
	
	private Navigator navigator;
	
	
	void Start () {
		
		GameObject gridObject = GameObject.FindGameObjectWithTag("DynamicAIGrid");				
		
		Transform gT = gridObject.transform;
		
		state = State.Chase;
		controller = GetComponent<CharacterController>();
        target = GameObject.FindGameObjectWithTag("Player");
		
		anim = GetComponent<Animator>();
		
		GetComponent<GridPosition>().Grid = gT;
		
		navigator = GetComponent<Navigator>();
		navigator.Grid = gT;
		navigator.Target = target.transform;
        navigator.NavigateTarget = true;
        // With the default attackRange 1 this gives 0.
        navigator.SlowToStopDist = attackRange - 1f;
        
		GetComponent<EnemyHealth>().OnDamage += TakeDamage;
		
		if(anim)
		{
			// tacke damage
			anim.SetLayerWeight(2, 1f);
		}	
	}
	
	/// <summary>
	/// Called from EnemyHealth.OnDamage. Hurting stays true only until the next Update clears it at
	/// the top.
	/// </summary>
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
			// Within attackRange it attacks. Otherwise it idles once the navigator reports it is
			// slowing to stop.
			if(distance < attackRange){
				
				state = State.Attack;
				
			}else if(navigator.SlowToStop)
			{
				state = State.Idle;
			}
			
			if(anim)
			{
				anim.SetFloat("Speed", 1);
			}
			
			// Turns toward the navigator's current waypoint at the enemy's own height, so it never
			// pitches up or down.
			transform.rotation = Quaternion.Slerp(transform.rotation, 
						Quaternion.LookRotation(new Vector3(navigator.CurrentTargetWaypoint.x, transform.position.y, navigator.CurrentTargetWaypoint.z)-transform.position), rotationSpeed*Time.deltaTime);
			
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
			
		
			// Leaving range goes through Recover rather than straight back to Chase, giving a
			// recoverTime pause.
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
			
			// Example: with recoverTime 0.5 and the timer started at 10 s, Chase resumes on the
			// first frame after 10.5 s.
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
			
			// Idle lasts only while the navigator keeps slowing to stop.
			if(!navigator.SlowToStop)
			{
				state = State.Chase;
			}
			
            break;
        }
		}		
		
		// Replaces the vertical component with a constant fall of 100 units per second at gravity
		// 20.
		finalSpeed.y = -gravity * 5;
		
		// Only Chase and Recover move the body. Attack and Idle only turn.
		if(state != State.Attack && state != State.Idle)
		controller.Move(finalSpeed*Time.deltaTime);
	}
}
