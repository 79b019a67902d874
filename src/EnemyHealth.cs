/*
 * Holds an enemy's hit points, applies damage scaled by critical hits and the player's damage
 * modifier, and notifies OnDamage and OnDeath listeners. Awake links every EnemyHitbox beneath it,
 * so hits on child colliders arrive here. A shield absorbs hits instead when shielded is set and
 * the shield is active, and SetOnFire runs Burn to deal damage in 1-point ticks.
 */
using UnityEngine;
using System.Collections;

public class EnemyHealth : MonoBehaviour {

	public float hp = 10;
	public float criticalDamageMultiplier = 2;
	[HideInInspector]
	public float maxHp = 10;
	public Vector3 center = new Vector3();
	public Vector3 ground = new Vector3();
	public float shieldRadius = 5f;
	public Texture2D portrait;
	[HideInInspector]
	public bool shielded;
	public EnemyShield shield;
	
	public enum EnemyType{Static, Moving}
	public EnemyType myType;
	
	public delegate void EnemyHealthEvent(GameObject g, Vector3 pos);
	private PlayerStats ps;
	
	private float _fireStopTime;
	private float _fireDamage;
	private float _fireTickDuration;
	
	public EnemyHealthEvent OnDeath;
	public EnemyHealthEvent OnDamage;
	
	private float _damageDoneByFire;
	private bool _isOnFire = false;
	
	void Awake(){
		//get hitboxes
		EnemyHitbox[] childHitboxes = GetComponentsInChildren<EnemyHitbox>();
		foreach (EnemyHitbox h in childHitboxes){
			h.health = this;
		}
	}
	
	void Start(){
		maxHp = hp;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		ps = player.GetComponent<PlayerStats>();
	}
	
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.red;
		Vector3 size = new Vector3(1f,1f,1f);
		Gizmos.DrawWireSphere(transform.TransformPoint(center),shieldRadius);
		Gizmos.DrawWireCube(transform.TransformPoint(ground),size);
	}
	
	public void SetOnFire(float timeToBurn, float damage){
		//do not stack fire
		if (!_isOnFire){
			_isOnFire = true;
			_fireDamage = damage;
			// Burn deals 1 point per tick, so the tick length spreads the total over the time: 3
			// seconds and 6 damage give 6 ticks of 0.5 seconds.
			_fireTickDuration = timeToBurn / damage;
			_damageDoneByFire = 0;
			
			StopCoroutine("Burn");
			StartCoroutine("Burn");
		}else{
			//make it burn in full
			_damageDoneByFire = 0;
			_fireDamage = damage;
		}
	}
	
	IEnumerator Burn(){
		while(_damageDoneByFire < _fireDamage){
			yield return new WaitForSeconds(_fireTickDuration);
			Damage(1,new Vector3(),false);
			_damageDoneByFire += 1;
		}
		
		StopCoroutine("Burn");
		_isOnFire = false;
		
	}
	
	void Update(){		
	}
	
	public void Damage(float amount, Vector3 position = new Vector3(), bool critical = false){
		// An active shield takes exactly 1 damage whatever the amount, and hp is left untouched.
		if (shielded && shield.isActive){
			shield.Damage(1);
			return;
		}
		if (critical) amount *= criticalDamageMultiplier;
		// For example, 2 damage on a crit spot with multiplier 2 and modifier 1.5 removes 6 hp.
		if (ps) amount *= ps.damageModifier;
		hp -= amount;
		if (OnDamage != null) OnDamage.Invoke(this.gameObject,position);
		// OnDeath fires on each hit that leaves hp at or below zero, not only the first.
		if (hp <= 0 && OnDeath != null) OnDeath.Invoke(this.gameObject, position);
		Debug.Log(amount);
		if (!critical) {
			// Any non-critical hit, burn ticks included, clears the critsOnly flag.
			GameManager.Instance.memory.critsOnly = false;
		}
	}
	
	void Heal(int healing){
		hp += healing;
	}
	
	void OnDisable(){
		if (OnDeath != null) OnDeath = null;
		if (OnDamage != null) OnDamage = null;
	}

	internal Vector3 GetCenter()
	{
		return transform.TransformPoint(center);
	}
}
