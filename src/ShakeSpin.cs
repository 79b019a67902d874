/*
 * Tweens the object toward a fresh random rotation over and over. Each tween picks a random
 * duration and, on the enabled axes, a value between -range and range, then starts the next tween
 * from its OnComplete. Disabled axes keep their last value, which is zero at first.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ShakeSpin : MonoBehaviour {

	public float range = 360;
	public float delay;
	public float minDuration = 0.1f;
	public float maxDuration = 0.5f;
	
	private Vector3 target = new Vector3();
	public bool spinX = true;
	public bool spinY = true;
	public bool spinZ = true;
	public EaseType ease = EaseType.EaseOutElastic;
	private Tweener t;
	// Use this for initialization
	void Start () {
		NewSpin();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void NewSpin()
	{
		float duration = UnityEngine.Random.Range(minDuration,maxDuration);
		
		if (spinX)
		target.x = UnityEngine.Random.Range(-range,range);
		
		if (spinY)
		target.y = UnityEngine.Random.Range(-range,range);
		
		if (spinZ)
		target.z = UnityEngine.Random.Range(-range,range);
		
		t = HOTween.To(this.transform, duration, new TweenParms().Prop("rotation",target).Delay(delay).Ease(ease).OnComplete(OnComplete));
	}
	
	void OnComplete(){
		NewSpin();
	}
	
	void OnDestroy(){
		// Stops the running tween when the object is destroyed.
		if (t != null){
			t.Kill();
		}
	}
}
