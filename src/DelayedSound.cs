using UnityEngine;

/// <summary>
/// Plays sound once, delay seconds after it is added.
/// </summary>
public class DelayedSound : MonoBehaviour {
	public AudioClip sound;
	public float delay;

	void Start() {
		Invoke("Play", delay);
	}

	void Play() {
		gameObject.AddComponent<AudioSource>().PlayOneShot(sound, AudioListener.volume);
	}
}
