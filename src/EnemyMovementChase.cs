/*
 * Drives an enemy that notices the player by line of sight and then walks or flies toward them,
 * moving the body's CharacterController. Each frame Update measures distance, refreshes sight
 * every fifth frame, picks a state from sight and range, then runs movement for Chase or
 * BlindChase only. While chasing it records a short trail of recent player positions. When sight
 * is lost after noticing, BlindChase follows that trail point by point until it runs out, then
 * returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyMovementChase : MonoBehaviour
{	

	private Transform target;	
	public Animation anim;
	public float attackRange = 3f;
	public float distance;
	private CharacterController controller;
	public float speed = 5f;	
	public GameObject body;	
	public State state;		
	private bool noticed;
	public Transform eyes;
	private bool canSeePlayer;
	public float noticeRange = 30f;
	public bool flying;

	/// <summary>
	/// Trail of recent player positions, oldest first. Chase appends to it and BlindChase consumes
	/// it from the front.
	/// </summary>
	private List<Vector3> targetPositions = new List<Vector3>();
	
	public float rotationSpeed = 20f;
	public float rotationSpeedPointsFollow = 20f;
	private Vector3 rotateTo;

	public enum State
	{
		Idle,
		Roam,
		Chase,
		BlindChase,
		Attack
	}
	
	void Start () 
	{
		
	}
	
	/// <summary>
	/// Runs before Update. It needs an object tagged Player and a CharacterController on body;
	/// movement uses that controller.
	/// </summary>
	void OnEnable()
	{
		GameObject go = GameObject.FindGameObjectWithTag("Player");
		
		target = go.transform;
		controller = body.GetComponent<CharacterController>();		
	}
	
	// Update is called once per frame
	void Update () 
	{		
		int maxTrack = 5;
				
		distance = Vector3.Distance(transform.position, target.position);
		
		// Bitmask of five layer indices. Any collider on those layers between eyes and player
		// blocks sight.
		int sightMask = 1 << 9 | 1 << 18 | 1 << 19 | 1 << 22 | 1 << 25;
		
		// Sight is only re-tested every fifth frame. Between tests canSeePlayer keeps its last
		// value.
		if(Time.frameCount % 5 == 0)
		{
			if(Physics.Linecast(eyes.position, target.position, sightMask))
			{
				canSeePlayer = false;
			}
			else
			{
				canSeePlayer = true;
			}
		}
		
		if(canSeePlayer)
		{
			noticed = true;
			// Entering Chase always seeds the trail with one point, so the trail's last element
			// exists when Chase reads it.
			if(distance > attackRange && distance <= noticeRange && state != State.Chase)
			{
				targetPositions.Add(target.position);
				state = State.Chase;
			}
			else if(distance <= attackRange && state != State.Attack)
			{
				state = State.Attack;
			}
			else if(distance > noticeRange && state != State.Idle)
			{
				state = State.Idle;
			}
		}
		else if(noticed && state != State.BlindChase)
		{			
			state = State.BlindChase;		
		}		
		
		Vector3 finalSpeed = transform.forward*speed;
		switch(state)
		{
			case State.Chase:
			{
				// Every tenth frame it appends the player position if they moved more than 0.5
				// units from the last point. Example: a sixth point gives Count 6, so
				// RemoveRange(0, 1) drops the oldest and keeps the newest 5.
				if(Time.frameCount % 10 == 0 && Vector3.Distance(target.position, targetPositions[targetPositions.Count-1]) > 0.5f)
				{
					targetPositions.Add(target.position);
					
					if(targetPositions.Count > maxTrack)
					{
						targetPositions.RemoveRange(0, targetPositions.Count-maxTrack);
					}
				}
				
				if(anim)
				{
					anim.Blend("walk");
				}
				
				if(flying)
				{
					rotateTo = new Vector3(target.position.x, target.position.y, target.position.z);
				}
				else 
				{
					rotateTo = new Vector3(target.position.x, transform.position.y, target.position.z);
				}
				
				body.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(rotateTo-transform.position), rotationSpeed*Time.deltaTime);
				
				// Ground enemies get a downward component so the controller keeps them on the
				// floor; flying ones keep full 3D heading.
				if(!flying)
				{
					finalSpeed.y -= 20*Time.deltaTime;				
				}
				
				controller.Move(finalSpeed * Time.deltaTime);				
				break;
			}
			case State.BlindChase:
			{				
				if(targetPositions.Count == 0)
				{
					// The trail is used up: the player is lost until seen again.
					noticed = false;
					state = State.Idle;
					break;
				}
				if(anim)
				{
					anim.Blend("walk");
				}
				// Heads for the oldest trail point, flattened to the enemy's own height, so
				// arrival is tested horizontally.
				rotateTo = new Vector3(targetPositions[0].x, transform.position.y, targetPositions[0].z);
				body.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(rotateTo-transform.position), rotationSpeedPointsFollow*Time.deltaTime);
	       
				finalSpeed = transform.forward*speed;
				if(!flying)
				{
					finalSpeed.y -= 20*Time.deltaTime;	
				}
				
				controller.Move(finalSpeed * Time.deltaTime);
				
				if(Vector3.Distance(transform.position, rotateTo) < 1f )
				{
					targetPositions.Remove(targetPositions[0]);
				}
				
				// Every 25th frame it extends the trail with the player's position when the line
				// from the last point to the player hits something, and the player is over 0.5
				// units from that point.
				if(Time.frameCount % 25 == 0 && targetPositions.Count > 0 && Physics.Linecast(targetPositions[targetPositions.Count-1], target.position) && Vector3.Distance(target.position, targetPositions[targetPositions.Count-1]) > 0.5f)
				{
					targetPositions.Add(target.position);
				}
				
				break;
			}
		}
		
		// Draws the trail as connected segments for debugging. Fewer than two points draws
		// nothing.
		for(int i = 0;i < targetPositions.Count;i++)
		{
			if(i < targetPositions.Count-1)
			{
				Debug.DrawLine(targetPositions[i], targetPositions[i+1]);		
			}
		}
	}
}
