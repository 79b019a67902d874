/*
 * Plays the clip at volume 0.3 with no doppler effect on every collision, at a random pitch from
 * 0.9 to 1.1 so that repeats sound different.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/SoundOnCollide")]
public class SoundOnCollide : MonoBehaviour
{
	public AudioClip clip;
	private AudioSource audio;
	
	void Awake ()
	{
		audio = this.gameObject.AddComponent<AudioSource>();
		audio.dopplerLevel = 0;
		audio.volume = 0.3f;
	}
	
	void OnCollisionEnter(Collision other){
		if (clip != null){
			audio.pitch = UnityEngine.Random.Range(0.9f,1.1f);
			audio.PlayOneShot(clip);
		}
	}
}
