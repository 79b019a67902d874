/*
 * Slows the game to a fifth of normal speed for five seconds and lowers the pitch of every
 * non-player audio source to match. It also sets the player's playerTimeScale to 5 (0.2 × 5 = 1).
 * Stop puts all three back to 1.
 */
using System;
using UnityEngine;

public class FreezeTime : PlayerAbility
{

    public override void Init()
    {
        abilityType = Type.Continious;
        duration = 5;
        manaCost = 1;
    }

    protected override void Activate()
    {
        // Base Update times the five-second duration against realtimeSinceStartup, so this
        // slowdown does not stretch it.
        Time.timeScale = 0.2f;

        //SLOW DOWN AUDIO
        AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource a in sources)
        {
            if (!a.gameObject.CompareTag("Player"))
            {
                a.pitch = Time.timeScale;
            }
        }

        player.GetComponent<SimpleControls>().playerTimeScale = 5;
    }

    public override void Stop()
    {
        base.Stop();

        Time.timeScale = 1f;

        //RESTORE AUDIO PITCH
        AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource a in sources)
        {
            if (!a.gameObject.CompareTag("Player"))
            {
                a.pitch = Time.timeScale;
            }
        }

        player.GetComponent<SimpleControls>().playerTimeScale = 1;
    }

}
