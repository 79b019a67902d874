/*
 * An enemy projectile with hit points that explodes when they run out, or when it touches anything
 * not tagged as an enemy part or enemy fireball. With a delay set, it sticks to non-player
 * surfaces and explodes later. Player damage is applied only on trigger contact and is reported
 * from where the missile was enabled.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class EnemyMissile : Damagable {
	public Transform explosionPrefab;
	public ParticleSystem particles;
	public float health = 1f;
	public float delay = 0f;
	public int damage = 1;
	[HideInInspector]
	public Tweener tweener;
	private Vector3 spawnPos;

	void Update () {
	}
	
	void OnEnable(){
		spawnPos = this.transform.position;
	}
	
	public override void Damage(float damage){
		health -= damage;
		if (health <= 0) {
			Explode();
		}
	}
	
	public void Explode(){
		if (particles){
			particles.transform.parent = null;
			particles.enableEmission = false;
			Destroy(particles.gameObject,1f);
		}
		
		if (explosionPrefab != null){
			Instantiate(explosionPrefab,this.transform.position,Quaternion.identity);
		}
		// Stops any tween still moving the missile before it is destroyed.
		if (tweener != null) tweener.Kill();
		Destroy(this.gameObject);
	}
	
	void OnCollisionEnter(Collision other){
		if(!other.gameObject.CompareTag("EnemyFireball") && !other.gameObject.CompareTag("Enemy") && !other.gameObject.CompareTag("EnemyHitbox")){
			if (delay > 0 && !other.gameObject.CompareTag("Player")){
				// Making the body kinematic holds it in place until the delayed Explode.
				rigidbody.isKinematic = true;
				Invoke("Explode",delay);
			}else{
				Explode();
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(!other.gameObject.CompareTag("EnemyFireball") && !other.gameObject.CompareTag("Enemy") && !other.gameObject.CompareTag("EnemyHitbox")){
			if (delay > 0 && !other.gameObject.CompareTag("Player")){
				rigidbody.isKinematic = true;
				Invoke("Explode",delay);
			}else{
				Explode();
			}
			PlayerHealth p = other.GetComponent<PlayerHealth>();
			if (p != null && damage > 0){
				p.Damage(damage,spawnPos);
			}
		}
	}
}
