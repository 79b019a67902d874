/*
 * Shield that hides itself and its collider for coolDown seconds whenever it takes positive damage
 * or the linked EnemyHealth reports damage. Each new hit restarts the countdown: hits at 0 s and 2
 * s with coolDown 3 re-enable it at 5 s.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/EnemyShield")]
public class EnemyShield : Damagable {
	
	public EnemyHealth health;
	public bool isActive = true;
	public float coolDown = 3f;
	
	// Use this for initialization
	private void Start () {
		health.OnDamage += HealthDamage;
	}
	
	private void HealthDamage(GameObject g, Vector3 pos)
	{
		Debug.Log("shield to stay disabled because of damage to health");
		DisableShield();
	}
	
	private void DisableShield()
	{
		// Stopping by name before starting discards any running countdown, so the timer restarts
		// instead of stacking.
		StopCoroutine("EnableShield");
		StartCoroutine("EnableShield", coolDown);
	}
	
	public override void Damage(float amount)
	{
		if(amount > 0)
		DisableShield();
	}
	
	private IEnumerator EnableShield(float t)
	{
		// Hiding waits until the end of the current frame.
		yield return new WaitForEndOfFrame();
		collider.enabled = false;
		renderer.enabled = false;
		isActive = false;
		
		yield return new WaitForSeconds(t);
		isActive = true;
		collider.enabled = true;
		renderer.enabled = true;
	}
}
