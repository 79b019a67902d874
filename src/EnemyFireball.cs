/*
 * A projectile that explodes when damaged, or when it enters any trigger not tagged as an enemy,
 * an enemy hitbox or another fireball. It deals 1 damage if what it entered has PlayerHealth.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class EnemyFireball : Damagable {

	public GameObject effect;
	public ParticleSystem particles;
	// Use this for initialization
	void Start () {
	}

	override public void Damage (float damage)
	{
		Explode();
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	void Explode(){
		if (particles){
			// The particle trail is detached and left to fade for a second, so it outlives the
			// destroyed fireball.
			particles.transform.parent = null;
			particles.enableEmission = false;
			Destroy(particles.gameObject,1f);
		}
		if(effect){
			GameObject e = Instantiate(effect,this.transform.position,Quaternion.identity) as GameObject;
			Destroy(e,1);
		}
		Destroy(this.gameObject);
	}
	
	void OnTriggerEnter(Collider other){
		if(!other.gameObject.CompareTag("EnemyFireball") && !other.gameObject.CompareTag("Enemy") && !other.gameObject.CompareTag("EnemyHitbox")){
			Explode();
			PlayerHealth p = other.GetComponent<PlayerHealth>();
			if (p != null){
				p.Damage(1,transform.position);
			}
		}
	}
}
