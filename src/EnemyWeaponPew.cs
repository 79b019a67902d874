/*
 * Turret that aims at the player every frame and fires a projectile each cooldown seconds. It
 * gives the projectile a forward impulse when it has a rigidbody. A hit on the optional disrupting
 * hitbox delays the next shot by ten seconds.
 */
using UnityEngine;

public class EnemyWeaponPew : MonoBehaviour {

	public GameObject projectile;
	
	public float cooldown = 1f;
	private float lastShotTime;
	
	private Transform player;
	
	public float projectileSpeed = 20f;
	
	public EnemyHitbox disruptingHitbox;
	
	// Use this for initialization
	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Starting the timer now means the first shot comes one cooldown after Start.
		lastShotTime = Time.timeSinceLevelLoad;
		
		if(disruptingHitbox != null)
		{
			disruptingHitbox.OnDamage += Disrupt;
		}
	}
	
	private void Disrupt()
	{
		// Moves the last shot into the future: with cooldown 1 the next shot comes about 11 s
		// later.
		lastShotTime = Time.timeSinceLevelLoad + 10f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.rotation = Quaternion.LookRotation(player.position-transform.position);
		
		// Fires on the first frame after lastShotTime + cooldown, then restarts the timer from
		// now.
		if(lastShotTime+cooldown < Time.timeSinceLevelLoad)
		{
			lastShotTime = Time.timeSinceLevelLoad;
			
			GameObject shot = Instantiate(projectile, transform.position, transform.rotation) as GameObject;
			
			if(shot.rigidbody)
			{
				shot.rigidbody.AddForce(transform.forward*projectileSpeed, ForceMode.Impulse);
			}
		}
	}
}
