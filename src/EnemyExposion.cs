/*
 * An explosion that, shortly after being enabled, damages the Player-tagged object if it is within
 * radius and not screened. It also shakes the main camera according to distance, can damage other
 * things in the area through Helpers, and removes itself after timeToLive.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class EnemyExposion : MonoBehaviour {

	public float radius = 10f;
	public float timeToLive = 1f;
	public int damage = 1;
	public int friendlyDamage = 0;
	private int layerMask = 1 << 9;
	public Transform objectToScale;
	public float cameraShake;
	public GameObject critEffect;
	
	void OnEnable(){
		if(objectToScale){
			// The visual is scaled to 1.8 times the radius. OnDrawGizmos repeats this so that
			// edits show in the editor.
			objectToScale.localScale = new Vector3(radius * 1.8f,radius * 1.8f, radius * 1.8f);
		}
		Invoke("Explode",0.05f);
	}
	
	void Explode(){
		
		//player
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (Vector3.Distance(player.transform.position,this.transform.position) <= radius) {
			// Any collider on layer 9 between the blast and the player blocks the damage.
			if (!Physics.Linecast(this.transform.position,player.transform.position,layerMask)) {
				player.GetComponent<PlayerHealth>().Damage(damage,this.transform.position);
			}
		}
		
		Destroy(this.gameObject,timeToLive);
		
		//camera shake
		if (cameraShake > 0){
			//calculate distance to player
			float magnitude = (player.transform.position - this.transform.position).magnitude;
			float maxDistance = 80f;
			magnitude = Mathf.Clamp(magnitude, 0, maxDistance) / maxDistance;
			
			// Shake fades linearly to zero at 80 units: a player 40 units away with cameraShake 2
			// gets (1 - 0.5) * 0.15 * 2 = 0.15.
			float shakeAmount = (1-magnitude) * 0.15f;
			shakeAmount *= cameraShake;
			Camera.main.gameObject.GetComponent<CameraShake>().Shake(0.35f,shakeAmount);
		}
		
		if (friendlyDamage > 0) {
			//use critEffect in interaction with enemy if populated
			if (critEffect != null) {
				Helpers.DamageInArea(this.transform.position,radius,friendlyDamage,0f,critEffect);
			} else { 
				Helpers.DamageInArea(this.transform.position,radius,friendlyDamage,0f);
			}
		}
	}
	
	void OnDrawGizmos(){
		if (objectToScale) objectToScale.localScale = new Vector3(radius * 1.8f,radius * 1.8f, radius * 1.8f);
	}
}
