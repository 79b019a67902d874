// The eyes the player can hold: one of each ability under the player's "Abilities" object, with
// what each of them casts.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Every ability goes under one "Abilities" child of the player. Where an ability needs more,
    /// the result of Ability is cast to the script's type, so each cast must match the script
    /// string given with it. Several fields come from the FloorItems results, so those must be
    /// built first.
    /// </summary>
    static void Eyes(GameObject player, Items items)
    {
        GameObject holder = Make("Abilities", player);
        ((Explosion)Ability(holder, items, "Explosion", "Explosion", "blasts everything around you")).explosionEffect = Effect("Blast Wave", 1f).transform;

        // This cast holds only because the script named "FireBallSpell" is a FireBallSpell.
        FireBallSpell fireball = (FireBallSpell)Ability(holder, items, "FireBallSpell", "Fireball", "throws balls of fire");
        GameObject burst = Engine.Prefab("Fireball Explosion");
        PlayerFireballExplosion fire = burst.AddComponent<PlayerFireballExplosion>();
        // The burst sets the shared fire effect from Items on its fire field instead of making a
        // new one.
        fire.fire = items.fire;
        fire.radius = 5f;
        fire.damage = 3;
        fire.duration = 3f;
        // Projectile is called here with two arguments: the name and the explosion to set off.
        fireball.fireballPrefab = Projectile("Fireball", burst).gameObject;
        // The fireball prefab must carry a PlayerProjectile for these two fields to be set. Its
        // speed is 0 and its damage 2.
        fireball.fireballPrefab.GetComponent<PlayerProjectile>().speed = 0f;
        fireball.fireballPrefab.GetComponent<PlayerProjectile>().damage = 2f;

        Ability(holder, items, "FireWall", "Fire Wall", "raises a wall of fire");
        Ability(holder, items, "FreezeTime", "Freeze Time", "slows down everything but you");
        Ability(holder, items, "GrabStuff", "Grab", "breaks boxes and chests and pulls what they drop to you");
        Ability(holder, items, "Haste", "Haste", "run and shoot faster");
        Ability(holder, items, "Healing", "Healing", "heals a heart");
        Ability(holder, items, "Jetpack", "Jetpack", "fly for a while");
        Ability(holder, items, "MakeAmmo", "Make Ammo", "ammo for every gun");
        ((Polymorph)Ability(holder, items, "Polymorph", "Polymorph", "turns a thing into another")).effect = Effect("Polymorph Cloud", 1f);
        Ability(holder, items, "RandomMod", "Random Mod", "a random upgrade for one of your guns");

        // The turret prefab is built here and only reaches the game through the sentry gun
        // ability.
        GameObject turret = Engine.Prefab("Mini Turret");
        turret.AddComponent<MeshRenderer>();
        FriendlySG sentry = turret.AddComponent<FriendlySG>();
        sentry.head = Make("Head", turret).transform;
        sentry.head.localPosition = Vector3.up;
        // The barrel is a child of the head, one unit up and half a unit forward, so it turns with
        // the head.
        sentry.spawnPoint = Make("Barrel", sentry.head.gameObject).transform;
        sentry.spawnPoint.localPosition = Vector3.forward * 0.5f;
        // The sentry's hit effect is made with a time of 0.5, half of the 1 given to the other
        // effects here.
        sentry.effect = Effect("Sentry Hit", 0.5f);
        ((SentryGunAbility)Ability(holder, items, "SentryGunAbility", "Sentry Gun", "puts down a turret that shoots enemies")).miniTurret = turret;

        ((Smash)Ability(holder, items, "Smash", "Smash", "jump up and slam the ground")).explosionEffect = Explosion("Smash Blast", 6f).transform;
        ((Thievery)Ability(holder, items, "Thievery", "Thievery", "steals coins from what you look at")).effect = Effect("Theft", 1f);
        ((LightningSpell)Ability(holder, items, "LightningSpell", "Lightning", "strikes enemies with lightning")).LightningPrefab = items.lightning.GetComponent<Lightning>();
    }

    // An ability on its own object under the holder: the script, the name the run settings and the
    // HUD use, what it does, and the eye it is carried in.
    static PlayerAbility Ability(GameObject holder, Items items, string script, string name, string description)
    {
        // The script is found by name. The object and aName share the same name.
        PlayerAbility ability = (PlayerAbility)Make(name, holder).AddComponent(script);
        ability.aName = name;
        ability.description = description;
        // Every ability uses the same eye pickup from Items as its prefab.
        ability.prefab = items.eye;
        // Each ability gets its own start clip, named after it.
        ability.startSound = new AudioClip { name = name };
        return ability;
    }
}
