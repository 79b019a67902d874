// The player's guns, as the player prefab holds them in its weapon holder, with the projectiles,
// explosions and effects they fire.
using UnityEngine;

public static partial class Scenes
{
    // The player's projectiles fly through the player and the enemies' bodies, on to their hitboxes;
    // debris such as spent casings falls past the player and the shots.
    public const int ProjectileLayer = 12;
    /// <summary>
    /// Layer 24 holds falling debris. Register makes it pass through the player.
    /// </summary>
    public const int DebrisLayer = 24;

    /// <summary>
    /// Every gun goes under holder, the walk bobble transform, and lands in its own WeaponSwitching
    /// field. The pistol also becomes the current weapon. All guns share the shell prefab and the
    /// items' lightning and explosion effects.
    /// </summary>
    static void Guns(WeaponSwitching switching, GameObject holder, Items items)
    {
        GameObject lightning = items.lightning;
        GameObject explosion = items.explosion;
        // Spent casings that fly out of the guns and clink where they land.
        GameObject shell = Engine.Prefab("Shell");
        // On the debris layer, shells fall past the player. DestroyAfter removes each one after 3
        // seconds.
        shell.layer = DebrisLayer;
        shell.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.3f);
        shell.AddComponent<MeshRenderer>();
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<DestroyAfter>().time = 3f;
        shell.AddComponent<SoundOnCollide>().clip = new AudioClip { name = "Clink" };

        // The pistol passes no weapon type or ammo, so Gun skips the pickup and ammo setup. With
        // infinite ammo it needs neither.
        Pistol pistol = Gun<Pistol>("Pistol", holder, items, null, null);
        pistol.slot = 0;
        pistol.hitScan = true;
        pistol.infiniteAmmo = true;
        pistol.ammo = 12;
        pistol.coolDown = 0.3f;
        pistol.reloadTime = 1.5f;
        pistol.lightningPrefab = lightning;
        // This copies the "Pistol Reload" clip that Gun assigned, so it must come after Gun.
        // reloadSingle gets its own clip.
        pistol.reloadNormal = pistol.reloadSound;
        pistol.reloadSingle = new AudioClip { name = "Single Reload" };
        pistol.shell = shell.transform;
        switching.pistol = pistol;
        switching.currentWeapon = pistol;

        // Six pellets scatter 0.1 from each hit-scan shot. The 2-round magazine draws on 10
        // carried shells, capped at 30.
        Shotgun shotgun = Gun<Shotgun>("Shotgun", holder, items, ItemWeapon.Type.Shotgun, Resource.Type.Shells);
        shotgun.hitScan = true;
        shotgun.pellets = 6;
        shotgun.scatter = 0.1f;
        shotgun.magSize = 2;
        shotgun.ammo = 10;
        shotgun.maxAmmo = 30;
        shotgun.coolDown = 0.8f;
        shotgun.reloadTime = 0.6f;
        shotgun.pumpAction = true;
        shotgun.lightningPrefab = lightning;
        shotgun.shell = shell.transform;
        shotgun.lightningTrailPrefab = Effect("Lightning Trail", 0.5f);
        shotgun.lightningTrailPrefab.AddComponent<LightningEffect>();
        switching.shotgun = shotgun;

        SMG smg = Gun<SMG>("SMG", holder, items, ItemWeapon.Type.MachineGun, Resource.Type.Bullets);
        // Bullets have no explosion effect, so they only hit with their collider.
        smg.projectile = Projectile("Bullet", null);
        smg.speed = 30f;
        smg.scatter = 0.1f;
        smg.magSize = 30;
        smg.ammo = 60;
        smg.maxAmmo = 150;
        smg.coolDown = 0.1f;
        smg.lightningPrefab = lightning;
        smg.stickyBombBrefab = Explosion("Sticky Bomb", 3f);
        // The sticky bomb's timer copies whatever value stickyTimer holds at this point. Later
        // changes to the SMG field do not reach the prefab.
        smg.stickyBombBrefab.GetComponent<PlayerRocketExplosion>().timer = smg.stickyTimer;
        switching.SMG = smg;

        Cannon cannon = Gun<Cannon>("Cannon", holder, items, ItemWeapon.Type.RocketLauncher, Resource.Type.Cannonballs);
        // Cannonballs explode into the shared explosion effect on contact. A 1-round magazine
        // means a reload after every shot.
        cannon.projectile = Projectile("Cannonball", explosion);
        cannon.speed = 25f;
        cannon.damage = 3f;
        cannon.magSize = 1;
        cannon.ammo = 5;
        cannon.maxAmmo = 15;
        cannon.reloadTime = 1.5f;
        switching.cannon = cannon;

        GrenadeLauncher launcher = Gun<GrenadeLauncher>("Grenade Launcher", holder, items, ItemWeapon.Type.GrenadeLauncher, Resource.Type.Grenades);
        // The grenade is built by hand rather than through Projectile. Its Rigidbody keeps the
        // default gravity, so it falls in an arc, and its Grenade component carries the explosion
        // and lightning effects.
        GameObject grenade = Engine.Prefab("Grenade");
        grenade.AddComponent<SphereCollider>().radius = 0.2f;
        grenade.AddComponent<MeshRenderer>();
        grenade.AddComponent<Rigidbody>();
        Grenade fuse = grenade.AddComponent<Grenade>();
        fuse.effect = explosion;
        fuse.lightningPrefab = lightning;
        fuse.lightningSphere = Effect("Lightning Sphere", 2f);
        launcher.projectile = grenade.transform;
        launcher.isChargable = true;
        launcher.magSize = 4;
        launcher.ammo = 8;
        launcher.maxAmmo = 20;
        launcher.coolDown = 0.5f;
        switching.grenadeLauncher = launcher;

        Laser laser = Gun<Laser>("Laser", holder, items, ItemWeapon.Type.Laser, Resource.Type.Energy);
        laser.hitScan = true;
        laser.continuousFire = true;
        laser.isReloadable = false;
        laser.ammo = 200;
        laser.maxAmmo = 400;
        laser.damage = 0.1f;
        laser.coolDown = 0.05f;
        // Hit-scan with continuous fire and no reloading: while firing, it spends its 200 of 400
        // energy at 0.1 damage per 0.05-second tick.
        laser.secretColor = Color.green;
        // The beam and its glow stay for as long as Fire is held.
        laser.lineTrail = Engine.Prefab("Beam").transform;
        // The laser's beam replaces the trail that Gun made with its own LineRenderer object.
        laser.lineTrail.gameObject.AddComponent<LineRenderer>();
        laser.effect = Engine.Prefab("Beam Glow").transform;
        laser.effect.gameObject.AddComponent<MeshRenderer>();
        switching.laser = laser;

        FlameThrower flameThrower = Gun<FlameThrower>("Flamethrower", holder, items, ItemWeapon.Type.FlameThrower, Resource.Type.Fuel);
        flameThrower.projectile = Projectile("Flame", null);
        // The flame particles live on the flamethrower object itself, next to the
        // ParticleCollision that handles their hits. Flame projectiles move at 15 with 0.2 damage.
        flameThrower.flameParticles = flameThrower.gameObject.AddComponent<ParticleSystem>();
        flameThrower.gameObject.AddComponent<ParticleCollision>();
        flameThrower.continuousFire = true;
        flameThrower.isReloadable = false;
        flameThrower.speed = 15f;
        flameThrower.damage = 0.2f;
        flameThrower.coolDown = 0.05f;
        flameThrower.ammo = 100;
        flameThrower.maxAmmo = 200;
        switching.flameThrower = flameThrower;
    }

    // A gun in the weapon holder, with its pickup and its ammo among the items when it has them.
    static T Gun<T>(string name, GameObject holder, Items items, ItemWeapon.Type? type, Resource.Type? ammo) where T : Weapon
    {
        // Gives each gun the parts every gun uses: a muzzle flash, a spawn point, a fire
        // animation, hit effects, sounds named after the gun, camera shake and decals.
        GameObject go = Make(name, holder);
        T gun = go.AddComponent<T>();
        gun.weaponName = name;
        gun.muzzleFlash = Make("Muzzle Flash", go).transform;
        gun.spawn = Make("Spawn", go).transform;
        // Shots and shells both leave from one spot, 1 unit ahead of the gun.
        gun.spawn.localPosition = new Vector3(0f, 0f, 1f);
        gun.shellSpawn = gun.spawn;
        gun.anim = go.AddComponent<Animation>();
        gun.anim.AddClip(Clip("Fire", 0.1f), "Fire");
        gun.effect = Effect("Impact", 0.5f).transform;
        gun.lineTrail = Effect("Trail", 0.5f).transform;
        gun.lineTrail.gameObject.AddComponent<LineRenderer>();
        gun.critEffect = Effect("Critical Hit", 0.5f);
        gun.doubleDamageEffect = Effect("Double Damage", 0.5f);
        gun.fire = items.fire;
        gun.shotSound = new AudioClip { name = name + " Shot" };
        gun.reloadSound = new AudioClip { name = name + " Reload" };
        gun.ammoSound = new AudioClip { name = name + " Ammo" };
        gun.shakeTime = 0.1f;
        gun.shakeAmount = 0.05f;
        go.AddComponent<PlaceDecals>().decal = Effect("Decal", 10f);
        // Only the weapon type is checked. Every call passes both the type and the ammo or
        // neither, so ammo.Value is present whenever this runs.
        if (type.HasValue)
        {
            // The gun's pickup is the first weapon item whose ItemWeapon has the matching type.
            gun.weaponPrefab = items.weapons.Find(w => w.GetComponent<ItemWeapon>().type == type.Value).GetComponent<ItemWeapon>();
            gun.ammoPrefab = items.ammo[ammo.Value];
            // The ammo name is the resource type in lower case; Resource.Type.Shells, for example,
            // gives "shells".
            gun.ammoName = ammo.Value.ToString().ToLowerInvariant();
        }
        return gun;
    }

    // A shot that moves itself and hits with its collider; it explodes into effect when it has one.
    static Transform Projectile(string name, GameObject effect)
    {
        GameObject go = Engine.Prefab(name);
        // The tag and ProjectileLayer let these shots pass the player, the enemies' bodies and
        // each other under Register's collision rules.
        go.tag = "PlayerProjectile";
        go.layer = ProjectileLayer;
        go.AddComponent<SphereCollider>().radius = 0.25f;
        go.AddComponent<MeshRenderer>();
        // Without gravity the shot flies straight. PlayerProjectile gives it a 5-second lifetime
        // and the explosion effect, which may be null.
        go.AddComponent<Rigidbody>().useGravity = false;
        PlayerProjectile projectile = go.AddComponent<PlayerProjectile>();
        projectile.effect = effect;
        projectile.lifetime = 5f;
        return go.transform;
    }

    // An explosion that hurts enemies, breaks things and throws the player about, with its
    // growing sphere.
    static GameObject Explosion(string name, float radius)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<PlayerRocketExplosion>().radius = radius;
        GameObject sphere = Make("Sphere", go);
        // The sphere's scale matches the blast radius, so the 3-unit sticky bomb gets a sphere
        // scaled (3, 3, 3).
        sphere.transform.localScale = Vector3.one * radius;
        sphere.AddComponent<MeshRenderer>();
        sphere.AddComponent<SphereExplosion>();
        return go;
    }
}
