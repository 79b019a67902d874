/*
 * Plays music through two AudioSources made at Start: one cycles random ambient tracks and the
 * other loops special clips. changeMode stores the mode and cross-fades with HOTween volume
 * tweens, killing any earlier tween on a source first. Start enters Nothing, which waits
 * silencePeriod and then switches to Ambient. In Ambient, Update picks a new random track whenever
 * the ambient source stops. Battle only fades ambient out, while Exiting also starts exitLoop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using Holoville.HOTween;

public class Music : MonoBehaviour {
    public enum Mode {
        Ambient,
        Battle,
        Thresury,
        Secret,
        Exiting,
        Nothing
    }

    private AudioSource ambientMusicSource;
    private AudioSource specialMusicSource;
    public Mode mode;
    public AudioClip exitLoop;
    public List<AudioClip> ambientTracks = new List<AudioClip>();

    public float silencePeriod = 10.0f;
    float _volume = 1;
    Holoville.HOTween.Tweener ambientTweener;
    Holoville.HOTween.Tweener specialTweener;

    /// <summary>
    /// Setting volume does not change running tweens; it becomes the target level the next time a
    /// fade-in starts.
    /// </summary>
    public float volume {
        get { return _volume; }
        set {
            _volume = value;
        }
    }

    // Use this for initialization
    void Start() {
        ambientMusicSource = gameObject.AddComponent<AudioSource>();
        specialMusicSource = gameObject.AddComponent<AudioSource>();
        specialMusicSource.volume = 0;
        specialMusicSource.loop = true;
        ambientMusicSource.priority = 0;
        specialMusicSource.priority = 0;
        changeMode(Mode.Nothing);
    }

    void changeTrack() {
        // The integer range excludes Count, so any index 0..Count-1 can come up; an empty list
        // makes the indexer throw.
        ambientMusicSource.clip = ambientTracks[Random.Range(0, ambientTracks.Count)];
        ambientMusicSource.Play();
    }

    void Update() {
        if (mode == Mode.Ambient) {
            if (!ambientMusicSource.isPlaying) {
                changeTrack();
            }
        }
    }

    void PlaySpecialMusic(AudioClip clip = null) {
        if (clip != null) {
            specialMusicSource.clip = clip;
            specialMusicSource.Play();
            if (specialTweener != null) {
                specialTweener.Kill();
            }
            specialTweener = HOTween.To(specialMusicSource, 1.0f, new TweenParms().Prop("volume", volume));
        }
        // Cancels a pending IntoAmbient, so the silence timer cannot switch back to ambient during
        // special music.
        StopAllCoroutines();
        if (ambientTweener != null) {
            ambientTweener.Kill();
        }
        ambientTweener = HOTween.To(ambientMusicSource, 1.0f, new TweenParms().Prop("volume", 0f));
    }

    IEnumerator IntoAmbient() {
        yield return new WaitForSeconds(silencePeriod);
        changeMode(Mode.Ambient);
    }

    public void changeMode(Music.Mode newMode) {
        mode = newMode;
        switch (mode) {
            case Mode.Ambient:
                if (specialTweener != null) {
                    specialTweener.Kill();
                }
                specialTweener = HOTween.To(specialMusicSource, 1.0f, new TweenParms().Prop("volume", 0f));
                if (ambientTweener != null) {
                    ambientTweener.Kill();
                }
                // Ambient fades in over 5 seconds while special music fades out over 1.
                ambientTweener = HOTween.To(ambientMusicSource, 5.0f, new TweenParms().Prop("volume", volume));
                
                break;
            case Mode.Battle:
                PlaySpecialMusic(null);
                break;
            case Mode.Thresury:
                break;
            case Mode.Secret:
                break;
            case Mode.Exiting:
                PlaySpecialMusic(exitLoop);
                break;
            case Mode.Nothing:
                // Each entry into Nothing starts its own timer before Ambient resumes.
                StartCoroutine(IntoAmbient());
                break;
            default:
                break;
        }
    }
}
