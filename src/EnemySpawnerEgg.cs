/*
 * Egg that, when its trigger fires, either cracks with probability crackChance or just shakes.
 * Cracking fires the alarm once and spawns the assigned enemy, wiring its death to the room. It
 * also plays a sound, leaves a cracked shell for five seconds, destroys the egg and refreshes the
 * pathfinding graph around it. A portrait of the contained enemy can be shown with SeeTrough after
 * AssignEnemy.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawnerEgg : MonoBehaviour {
		
	public delegate void EggEvent(Vector3 position);
	
	public GameObject egg;
	public GameObject eggCracked;
	
	public GameObject contains;
	
	public EggEvent OnAlarm;
	
	private bool cracked = false;
	
	public SimpleTrigger trigger;
	
	public RoomPrefab room;

	public AudioClip spawnSound;
	
	public Renderer portrait;

	public float crackChance = 0.5f;
	
	private void Awake()
	{
		portrait.gameObject.SetActive(false);
		egg.SetActive(true);
		eggCracked.SetActive(false);
		
		trigger.OnTrigger += TriggerEnter;
	}
	
	private void TriggerEnter()
	{
		// Example: with crackChance 0.5, a roll below 0.5 cracks and anything else only jiggles.
		if(Random.Range(0f, 1f) < crackChance)
		{			
			Crack();
		}
		else
		{
			// jiggle
			iTween.ShakeRotation(gameObject,
							  iTween.Hash(
								"amount",new Vector3(5,5,5),
								"time", .5f));
		}
	}
	
	private void TriggerStay()
	{			
	}
	
	/// <summary>
	/// Sets the portrait texture from the enemy's EnemyHealth but leaves it hidden. The portrait is
	/// activated only while the texture is assigned.
	/// </summary>
	public void AssignEnemy(GameObject e)
	{
		portrait.gameObject.SetActive(true);
		contains = e;
		
		EnemyHealth health = e.GetComponent<EnemyHealth>();
		
		if(health && health.portrait != null)
		{
			portrait.material.mainTexture = health.portrait;
		}
		
		portrait.gameObject.SetActive(false);
	}
	
	public void SeeTrough()
	{
		if(contains != null)
		{
			portrait.gameObject.SetActive(true);
		}
	}
	
	public void Alarm()
	{		
		if(OnAlarm != null)
		{
			OnAlarm(transform.position);
		}
	}
	
	private IEnumerator CrackCourotine()
	{
		if(!cracked)
		{
			// The collider is disabled and cracked is set before waiting, so triggers during the
			// 0.3 s shake cannot start a second crack.
			collider.enabled = false;			
		
			cracked = true;
			iTween.ShakeRotation(gameObject,
							  iTween.Hash(
								"amount",new Vector3(5,5,5),
								"time", .3f));
			
			yield return new WaitForSeconds(.3f);
			
			Alarm();
			// Cleared after firing so listeners get at most one alarm per egg.
			OnAlarm = null;
			
			if(contains)
			{
				EnemyHealth health = contains.GetComponent<EnemyHealth>();
				
				// The spawn point is lowered by the enemy's ground offset from the egg's position.
				GameObject enemy = Instantiate(contains, transform.position - health.ground, Quaternion.identity) as GameObject;
				
				if(room)
				{
					enemy.GetComponent<EnemyHealth>().OnDeath += room.EnemyKilled;	
				}
			}
						
			GetComponent<AudioSource>().PlayOneShot(spawnSound);
			
			eggCracked.SetActive(true);
			// Unparented so it outlives the egg's Destroy; it is removed after 5 seconds.
			eggCracked.transform.parent = null;
			
			Destroy(eggCracked, 5);
			Destroy(gameObject);
						
			Bounds bounds = new Bounds(transform.position, new Vector3(3,3,3));
			AstarPath.active.UpdateGraphs(bounds);
		}
	}
	
	public void Crack()
	{	
		
		// Cracks only when a room is set, its doors are closed and the egg has not cracked yet.
		if(room && !room.doorsOpen && !cracked)
		StartCoroutine("CrackCourotine");
	}
}
