/*
 * Player ability for a ground slam. For the first 0.3 seconds the player rises with controls off
 * and a shield on, then is driven downward until a short ray finds ground. Stop then restores
 * control and spawns an explosion effect at the landing point, sized by radius.
 */
using UnityEngine;

public class Smash : PlayerAbility {
	
	Vector3 direction;
	
	float timeActivated;
	
	public float radius = 25f;
	public float damage = 15f;
	public Transform explosionEffect;
	
	bool charged = false;
	
	float jumpTime = .3f;
	bool aimed = false;
	
	Vector3 aimPos;
	
	float originalRadius;
	
	Vector3 chargeStartPos;
	
	public override void Init () {
		originalRadius = radius;
		
		abilityType = Type.Continious;
		duration = 2.6f;
		aName = "Smash";
		
		manaCost = 1f;
	}
	protected override void Activate () {
		// Radius is restored each time, because a previous slam may have enlarged it.
		radius = originalRadius;
		
		timeActivated = Time.realtimeSinceStartup;
		
		direction = transform.up * 50;
		player.GetComponent<SimpleControls>().enabled = false;
		player.GetComponent<PlayerHealth>().SetShield(true, 0f);
	}
	
	public override void WhileActive () {
		// Called every frame while the controller is disabled.
		player.GetComponent<SimpleControls>().ResetDirection();
		
		
		if (timeActivated + jumpTime > Time.realtimeSinceStartup)
		{
			// Updated on every rising frame, so it ends up holding the position at the top of the
			// jump.
			chargeStartPos = transform.position;
			player.GetComponent<CharacterController>().Move(direction * player.GetComponent<SimpleControls>().playerTime);
		}
		else
		{
			direction = -transform.up * 100;
			
			var layerMask = Helpers.layerMaskIgnorePlEnDebr;
			
			Ray ray = new Ray(transform.position, direction);
			RaycastHit hit = new RaycastHit();
			
			// Ground within 2 units ends the slam.
			if (Physics.Raycast(ray, out hit, 2f, layerMask))
			{
				aimPos = hit.point;
				// Radius grows with the fall: a radius of 25 and a drop of 8 units give 33.
				radius = originalRadius + Vector3.Distance(chargeStartPos, transform.position);
				Stop();
			}
			
			// The downward move still runs on the frame in which Stop is called.
			player.GetComponent<CharacterController>().Move(direction * player.GetComponent<SimpleControls>().playerTime);
		}
	}
	public override void Stop() {
		base.Stop();
		player.GetComponent<PlayerHealth>().SetShield(false, .5f);
		player.GetComponent<SimpleControls>().enabled = true;
		
		Transform effect = Instantiate(explosionEffect, aimPos, Quaternion.identity) as Transform;
		// Only x and z take the radius, while the height stays 1.
		effect.localScale = new Vector3(radius, 1, radius);
	}
}
