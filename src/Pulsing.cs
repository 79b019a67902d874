using UnityEngine;

/// <summary>
/// Grows and shrinks its scale around the starting one, once every time seconds.
/// </summary>
public class Pulsing : MonoBehaviour {
	public float time = 1f;
	Vector3 baseScale;

	void Start() {
		baseScale = transform.localScale;
	}

	void Update() {
		transform.localScale = baseScale * (1f + 0.1f * Mathf.Sin(Time.time * 2f * Mathf.PI / time));
	}
}
