/*
 * Turns on the jetPack flag of the player's SimpleControls for five seconds; Stop, run by the base
 * timer, turns it off again.
 */
using System;
using UnityEngine;

public class Jetpack : PlayerAbility
{
    public override void Init()
    {
        abilityType = Type.Continious;
        duration = 5;
        manaCost = 1;
    }

    protected override void Activate()
    {
        player.GetComponent<SimpleControls>().jetPack = true;
    }

    public override void Stop()
    {
        base.Stop();

        player.GetComponent<SimpleControls>().jetPack = false;

    }

}
