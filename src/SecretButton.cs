/*
 * A Damagable target that reacts to a hit by playing an optional sound through a temporary
 * DelayedSound object. It then raises the Shot delegate, hides itself and spawns effect in its
 * place.
 */
using UnityEngine;

/// <summary>
/// A button that can be shot.
/// </summary>
public class SecretButton : Damagable {
    public delegate void ButtonEvent();
    public AudioClip sound;
    public ButtonEvent Shot;
    bool activated;
    public GameObject effect;

    void Start() {

    }

    public override void Damage(float damage) {
        if (sound) {
            GameObject soundHolder = new GameObject();
            soundHolder.transform.position = transform.position;
            DelayedSound dsou = soundHolder.AddComponent<DelayedSound>();
            dsou.sound = sound;
            dsou.delay = 0.1f;
            // The holder lives for the clip length plus the 0.1-second delay, so the sound can
            // finish.
            Destroy(soundHolder, sound.length + dsou.delay);
        }
        activated = true;
        if (Shot != null) {
            Shot();
        }
        // Deactivating the object also turns off its colliders, so it cannot be hit again.
        gameObject.SetActive(false);
        Instantiate(effect,transform.position,transform.rotation);
    }
}
