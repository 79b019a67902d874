using UnityEngine;
using System.Collections;
/// <summary>
/// Player rocket explosion.
/// </summary>
public class PlayerRocketExplosion : MonoBehaviour {
	private float appeared;
	private bool exploded;
	private int layerMask;
	private GameObject player;
	/// <summary>
	///	Can be set to scale with radus if attached to plane - good for shockwave effect 
	/// </summary>
	public Transform objectToScale;

	/// <summary>
	///	Can be set to scale with radus if attached to plane
	/// </summary>
	public Transform objectToScale2;

	/// <summary>
	/// The radius.
	/// </summary>
	public float radius = 3;
	/// <summary>
	/// The damage.
	/// </summary>
	public float damage = 6;
	/// <summary>
	/// The minimum damage.
	/// </summary>
	public float minDamage=2;
	/// <summary>
	/// The timer.
	/// </summary>
	public float timer;
	/// <summary>
	/// The time to stay.
	/// </summary>
	public float timeToStay=1;
	/// <summary>
	/// The RJspeed.
	/// </summary>
	public float RJspeed = 10;
	/// <summary>
	/// The shake amount
	/// </summary>
	public float shake = 1;
	
	void Start () {
		if (objectToScale){
			// Shockwave plane is scaled to 1.8 times the radius, the second object to the radius
			// itself.
			objectToScale.localScale = new Vector3(radius*1.8f,radius*1.8f,radius*1.8f);
		}
		if(objectToScale2)
			objectToScale2.localScale = new Vector3(radius,radius,radius);
		player = GameObject.FindGameObjectWithTag("Player");
		layerMask = (1<<10) | (1 << 15);
		appeared = Time.realtimeSinceStartup;
		StartCoroutine(Explode());
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position,radius);
	}
	
	IEnumerator Explode() {
		// The extra 0.05 s wait means a zero timer still waits a moment before damage.
		yield return new WaitForSeconds(timer+0.05f);
		transform.parent = null;
		Helpers.DamageInArea(transform.position, radius, damage, shake);
		// Player launch only applies inside the radius, compared squared to avoid a square root.
		if(Vector3.SqrMagnitude(player.transform.position - this.transform.position)<radius*radius) {
			Vector3 rjDir = player.transform.position - this.transform.position;//rocket explosion dir
			// Sideways push is cut to a fifth, so the launch is mostly vertical.
			rjDir.x *= 0.2f;
			rjDir.z *= 0.2f;
			player.GetComponent<SimpleControls>().Leap(rjDir * RJspeed);
		}
		// Physics push comes 0.2 s after the damage.
		yield return new WaitForSeconds(0.2f);
		exploded = true; 
		
		// Pushes only colliders on layers 10 and 15.
		Collider[] objectsInRange = Physics.OverlapSphere(transform.position, radius, layerMask); 
		
		foreach(Collider col in objectsInRange) { 
			Rigidbody r = col.GetComponent<Rigidbody>();
			if (r != null) {
				float proximity = (transform.position - r.transform.position).magnitude;
				// Falloff is linear: at half the radius the impulse is 25, at the edge 0.
				float effect = 1 - (proximity / radius);
				r.AddExplosionForce(50 * effect, transform.position, radius, 0.0f, ForceMode.Impulse);
			}
		}

		Destroy(gameObject, timeToStay);
	} 
}
