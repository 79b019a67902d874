/*
 * Damage receiver on a child collider. It forwards hits to its EnemyHealth with its own position
 * and critical flag, and can carry one particle effect that stops emitting after a set time.
 */
using UnityEngine;

public class EnemyHitbox : Damagable {
	public EnemyHealth health;
	public delegate void HitBoxEvent();
	public HitBoxEvent OnDamage;
	public bool critSpot;
	private GameObject effect;
	private float destroyEffectTime;

	public void Update(){
		if(effect != null && Time.timeSinceLevelLoad > destroyEffectTime) {
			effect.GetComponent<ParticleSystem>().enableEmission = false;
		}
	}
	
	public override void Damage(float amount){
		if (health != null) {
			health.Damage(amount,transform.position,critSpot);
		}
		if (OnDamage != null) OnDamage();
	}
	
	public void AttachEffect(GameObject prefab, float duration){
		// The effect is made once and reused: later calls turn emission back on and push the stop
		// time forward.
		if (effect == null) {
			effect = Instantiate(prefab,this.transform.position,Quaternion.identity) as GameObject;
			GameObject holder = new GameObject();
			holder.transform.parent = transform;
			effect.transform.parent = holder.transform;
		}else{
			effect.GetComponent<ParticleSystem>().enableEmission = true;
		}
		destroyEffectTime = Time.timeSinceLevelLoad + duration;
	}
}
