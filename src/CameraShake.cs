/*
 * Shakes this object's local position around the spot it held at start, with the offset fading
 * linearly to zero over the shake's length. Shake starts or restarts a shake, and Update applies
 * it each frame on real time, so time scaling does not affect it.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	
	float startTime;
	
	float shakeDuration;
	float shakeMaxAmount;
	float shakeAmount;
	
	Vector3 originalPosition;
	
	SimpleControls controls;
	
	void Start () {
		
		controls = GameObject.FindGameObjectWithTag("Player").GetComponent<SimpleControls>();
		// A start far in the past keeps Update idle until the first Shake.
		startTime = -999;
		
		originalPosition = transform.localPosition;
	}
	
	public void Shake(float time = 1f, float amount = .1f) {
		
		
		startTime = Time.realtimeSinceStartup;
		
		if (controls.isMoving)
		{
			// Shakes three times harder while the player is moving.
			shakeMaxAmount = amount * 3;
		}
		else				
		{
			shakeMaxAmount = amount;
		}
		
		shakeDuration = time;
	}
	
	void Update () {
		
		if (startTime + shakeDuration > Time.realtimeSinceStartup)
		{
			
			
			// Example: amount .1 and time 1, half a second in, gives a random offset of length
			// .05.
			shakeAmount = Mathf.Lerp(shakeMaxAmount, 0, (Time.realtimeSinceStartup - startTime) / shakeDuration);
			
			transform.localPosition = originalPosition + Random.onUnitSphere * shakeAmount;
		}
		else
		{
			// Outside a shake the position is pinned back to the start spot every frame.
			transform.localPosition = originalPosition;
		}
	}
}
