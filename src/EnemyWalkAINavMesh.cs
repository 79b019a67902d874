/*
 * Chases the player with a NavMeshAgent and a four-state machine. In Chase the agent's destination
 * is set to the player each frame. Nothing here calls the CharacterController, so position changes
 * come from the agent. Attack and Idle turn to face the player. Damage or leaving attack range
 * goes to Recover for recoverTime seconds, then back to Chase.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class EnemyWalkAINavMesh : MonoBehaviour
{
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

	private NavMeshAgent agent;

	void Start ()
	{	
		agent = GetComponent<NavMeshAgent>();
		// The agent stops at half the attack range, e.g. at 0.5 units with attackRange 1.
		agent.stoppingDistance = attackRange / 2f;

		state = State.Chase;
		controller = GetComponent<CharacterController>();
		target = GameObject.FindGameObjectWithTag("Player");

		anim = GetComponent<Animator>();

		// Sets an initial destination before the first Update.
		agent.SetDestination(target.transform.position);

		GetComponent<EnemyHealth>().OnDamage += TakeDamage;

		if(anim)
		{
			// tacke damage
			anim.SetLayerWeight(2, 1f);
		}	
	}

	/// <summary>
	/// EnemyHealth.OnDamage handler. Hurting is cleared again at the start of the next Update.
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

	void Update ()
	{		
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
			// The destination is refreshed only in Chase, so in other states the agent keeps the
			// last one.
			agent.SetDestination(targetPos);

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

			// Faces the player at its own height so the enemy stays upright.
			transform.rotation = Quaternion.Slerp(transform.rotation, 
				Quaternion.LookRotation(new Vector3(targetPos.x, transform.position.y, targetPos.z)-transform.position), rotationSpeed*Time.deltaTime);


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

			// Example: recoverTime 0.5 started at 2 s returns to Chase after 2.5 s.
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

			// Idle resumes Chase once the player is beyond attackRange.
			if(distance > attackRange)
			{
				state = State.Chase;
			}			
			break;
		}
		}		

		finalSpeed.y = -gravity * 5;
	}
}
