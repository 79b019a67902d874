/*
 * Damages the player by one for every trigger it stays inside, each physics step.
 */
using UnityEngine;

public class TakeDamageFromHazards : MonoBehaviour {
	
	PlayerHealth ph;
	
	void OnEnable()
	{
		ph=gameObject.GetComponent<PlayerHealth>();
	}
	
	void OnTriggerStay(Collider other)
	{
				ph.Damage(1,Vector3.zero);
	}
}
