using UnityEngine;

/// <summary>
/// Added to a pickup once it is consumed: the object stops taking hits and is removed.
/// </summary>
public class PickUpAndRemove : MonoBehaviour {
	void Awake() {
		if (collider) {
			collider.enabled = false;
		}
		Destroy(gameObject);
	}
}
