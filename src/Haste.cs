/*
 * For ten seconds raises the player's speedModifier by 20% and cuts weaponCooldownModifier to a
 * third (1.0 becomes 0.33). Activate saves both starting values and Stop writes them back, so
 * changes made to them while active are overwritten.
 */
using System;
using UnityEngine;

public class Haste : PlayerAbility
{

    private float orSpeed;
    private float orCooldown;

    public override void Init()
    {
        abilityType = Type.Continious;
        duration = 10;
        manaCost = 1;
    }

    protected override void Activate()
    {
        orSpeed = player.GetComponent<SimpleControls>().speedModifier;
        orCooldown = player.GetComponent<PlayerStats>().weaponCooldownModifier;

        player.GetComponent<SimpleControls>().speedModifier = orSpeed * 1.2f;
        player.GetComponent<PlayerStats>().weaponCooldownModifier *= 0.33f;
    }

    public override void Stop()
    {
        base.Stop();

        player.GetComponent<SimpleControls>().speedModifier = orSpeed;
        player.GetComponent<PlayerStats>().weaponCooldownModifier = orCooldown;
    }



}
