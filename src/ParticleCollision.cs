/*
 * Writes every game object reported by Unity's particle collision callback to the console.
 */
using UnityEngine;

public class ParticleCollision : MonoBehaviour {
	void OnParticleCollision(GameObject other) {
		Debug.Log(other);
	}
}
