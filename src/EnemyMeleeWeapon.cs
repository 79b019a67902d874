/*
 * A melee attack that sweeps a horizontal fan of rays in front of the object. On every fifth frame
 * after the cooldown it looks for the player and flags the Attacking animation. After
 * delayAfterAnimation seconds it runs PerformAttack, which damages the first player collider a ray
 * reaches.
 */
using UnityEngine;

public class EnemyMeleeWeapon : MonoBehaviour {
	private float lastAttack = 0;
	public float attackCoolDown = 1;
	public int damage = 1;
	public float attackRange = 1f;
	public int rays = 10;
	public float angle = 90f;
	private int layerMask;
	public Animator anim;
	public float delayAfterAnimation;
	private bool attacking;
	public AudioClip attackSound;
	private AudioSource audioSource;
	
	void Start () {
		// Obstacles stay in the mask so that a wall between enemy and player stops detection.
		// Layer 10 is added to it.
		layerMask = Helpers.layerMaskObstacles + (1 << 10);
		audioSource = gameObject.AddComponent<AudioSource>();
		if (anim) {
			anim.SetLayerWeight(1,1);
		}
	}
	
	void OnDrawGizmosSelected(){
		for(int i = 0; i < rays; i++){
			Gizmos.color = Color.red;
			// Rays are spread evenly across angle: 10 rays over 90 degrees are 10 degrees apart,
			// from -45 to +45.
			Gizmos.DrawLine(transform.position,transform.position + Quaternion.AngleAxis(angle / (rays-1) * i - angle/2,Vector3.up) * transform.forward * attackRange);
		}
	}
	
	void PerformAttack(){
		//play sound
		audioSource.PlayOneShot(attackSound,AudioListener.volume);
		
		//actually attack
		for(int i = 0; i < rays; i++){
			RaycastHit hit;
			// No layer mask is used here, so any collider can stop a ray. The loop stops after the
			// first damage, so one swing hits only once.
			Physics.Raycast(new Ray(transform.position,(Quaternion.AngleAxis(angle / (rays-1) * i - angle/2,Vector3.up) * transform.forward)),out hit,attackRange);
			if (hit.collider != null) {
				if (!hit.collider.CompareTag("Enemy")) {
					PlayerHealth h = hit.collider.GetComponent<PlayerHealth>();
					if (h != null) {
						h.Damage(damage,transform.position);
						break;
					}
				}
			}
		}
	}
	
	void Update () {
		// This is reset on every frame, so the animator sees Attacking as true only on the frame
		// an attack is detected.
		if (anim != null) anim.SetBool("Attacking",false);
		if (lastAttack + attackCoolDown < Time.timeSinceLevelLoad && !attacking && Time.frameCount % 5 == 0){
			//attack if raycast hits player
			for(int i = 0; i < rays; i++){
				RaycastHit hit;

				Physics.Raycast(new Ray(transform.position,(Quaternion.AngleAxis(angle / (rays-1) * i - angle/2,Vector3.up) * transform.forward)),out hit,attackRange,layerMask);
				if (hit.collider != null) {
					PlayerHealth h = hit.collider.GetComponent<PlayerHealth>();
					if (h != null) {
						attacking = true;
						// Both the cooldown and the strike delay are measured from this detection
						// time.
						lastAttack = Time.timeSinceLevelLoad;
						if (anim != null) {
							anim.SetBool("Attacking",true);
						}
						break;
					}
				}
			}
		}
		
		if (lastAttack + delayAfterAnimation < Time.timeSinceLevelLoad && attacking) {
			attacking = false;
			PerformAttack();
		}
	}
}
