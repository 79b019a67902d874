// The enemies the eggs of a floor hatch, as their prefabs hold them: health, hitboxes and death on
// every one, and each its AI and attack.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public static partial class Scenes
{
    // Enemy bodies pass shots through to their hitboxes, and don't bump into their own hitboxes.
    public const int EnemyLayer = 15;
    /// <summary>
    /// Enemy puts every enemy root on EnemyLayer. Hitbox children, the crawler's shield and the
    /// mine root go on HitboxLayer.
    /// </summary>
    public const int HitboxLayer = 13;

    static List<GameObject> Enemies(out List<GameObject> champions)
    {
        // One blast with radius 3 serves both the missile and the mortar shell. That one missile
        // prefab is in turn shared by the flyer, turret, ghost and big turret guns.
        GameObject blast = Blast("Blast", 3f);
        GameObject missile = Missile("Missile", blast);

        GameObject chaser = Walker("Chaser", 3f);
        EnemyMovementChase chase = chaser.AddComponent<EnemyMovementChase>();
        chase.body = chaser;
        // Walker always builds with hitboxes on, so a "Head" child made by Hitbox exists for this
        // Find.
        chase.eyes = chaser.transform.Find("Head");
        chase.attackRange = 2.5f;
        Melee(chaser, 3f);
        // Walker already added the Mortality through Enemy, so it is fetched here rather than
        // added. This only works after Walker has run.
        Mortality corpse = chaser.GetComponent<Mortality>();
        corpse.useCorpse = true;
        corpse.corpse = Engine.Prefab("Chaser Corpse");
        // The corpse torso gets layer 0 instead of the default GeometryLayer that Box would give
        // it. It also carries a Rigidbody of its own.
        Box("Torso", corpse.corpse, Vector3.zero, new Vector3(1f, 0.6f, 1f), 0).AddComponent<Rigidbody>();

        GameObject crawler = Walker("Crawler", 3f);
        // Each walker gets one movement helper. The crawler and Maddie get GridPosition and
        // Navigator, and the stalker, charger, flyer and wanderer get a Pathfinding Seeker. The
        // runner gets a NavMeshAgent.
        crawler.AddComponent<GridPosition>();
        crawler.AddComponent<Navigator>();
        EnemyWalkAI walk = crawler.AddComponent<EnemyWalkAI>();
        walk.speed = 5f;
        walk.attackRange = 2f;
        Melee(crawler, 2.5f);
        ShieldMaker shields = crawler.AddComponent<ShieldMaker>();
        // Each call to Shield builds a new shield prefab, which the crawler keeps as its template.
        shields.shieldPrefab = Shield();

        GameObject stalker = Walker("Stalker", 3f);
        stalker.AddComponent<Seeker>();
        EnemyWalkAIAstar astar = stalker.AddComponent<EnemyWalkAIAstar>();
        astar.speed = 6f;
        astar.attackRange = 2f;
        Melee(stalker, 2.5f);

        GameObject runner = Walker("Runner", 2f);
        runner.AddComponent<NavMeshAgent>().speed = 6f;
        runner.AddComponent<EnemyWalkAINavMesh>().attackRange = 2f;
        Melee(runner, 4.5f);

        GameObject charger = Walker("Charger", 4f);
        charger.AddComponent<Seeker>();
        ChargerAI charge = charger.AddComponent<ChargerAI>();
        charge.eye = Make("Eye", charger).transform;
        // The eye sits half a unit up and 0.6 forward of the charger's pivot.
        charge.eye.localPosition = new Vector3(0f, 0.5f, 0.6f);
        charge.particles = charger.AddComponent<ParticleSystem>();
        // Melee returns the weapon so one default can be changed in place. Here the charger swaps
        // the 0.3 delay for 0.
        Melee(charger, 2.5f).delayAfterAnimation = 0f;

        GameObject maddie = Walker("Maddie", 3f);
        maddie.AddComponent<Animator>();
        maddie.AddComponent<GridPosition>();
        maddie.AddComponent<Navigator>();
        MaddieAI zapper = maddie.AddComponent<MaddieAI>();
        // This is the Animator added just above, read back so the AI holds it.
        zapper.anim = maddie.GetComponent<Animator>();
        zapper.speed = 5f;
        zapper.attackRange = 6f;
        zapper.body = Make("Body", maddie).transform;
        // The eye is a child of Body, not of the root, so it follows any movement of the body.
        // eyeAnimate points at that same transform.
        zapper.eye = Make("Eye", zapper.body.gameObject).transform;
        zapper.eyeAnimate = zapper.eye;
        zapper.effect = Engine.Prefab("Zap");
        zapper.effect.AddComponent<LightningEffect>();

        GameObject flyer = Walker("Flyer", 4f);
        flyer.AddComponent<Seeker>();
        FlyingAbout fly = flyer.AddComponent<FlyingAbout>();
        // This is the CharacterController that Walker added.
        fly.characterController = flyer.GetComponent<CharacterController>();
        fly.floatHeight = 4f;
        Gun(flyer, missile);

        GameObject wanderer = Walker("Wanderer", 3f);
        wanderer.AddComponent<Seeker>();
        WanderingAI wander = wanderer.AddComponent<WanderingAI>();
        wander.speed = 5f;
        wander.ball = Make("Ball", wanderer);
        wander.ball.transform.localPosition = new Vector3(0f, 0f, 1.2f);
        wander.ball.AddComponent<SphereCollider>().radius = 0.3f;
        wander.ball.AddComponent<Rigidbody>();
        wander.ball.AddComponent<MeshRenderer>();
        Melee(wanderer, 2.5f);

        // The mine is built with hitboxes off and a height of 0.5, so it has no Body or Head
        // children and its ground offset is (0, -0.5, 0). Instead its root becomes the hitbox. The
        // next step moves it off the EnemyLayer that Enemy set.
        GameObject mine = Enemy("Mine", EnemyHealth.EnemyType.Moving, 2f, 0.5f, false);
        mine.layer = HitboxLayer;
        mine.AddComponent<SphereCollider>();
        mine.AddComponent<Rigidbody>();
        mine.AddComponent<EnemyHitbox>();
        mine.AddComponent<MeshFilter>();
        mine.AddComponent<Magnetic>().speed = 10f;
        // The mine and the tiny head set the melee angle to 360. Every other melee keeps the
        // weapon's own default angle.
        Melee(mine, 1.5f).angle = 360f;

        GameObject turret = Enemy("Turret", EnemyHealth.EnemyType.Static, 4f, 1f, true);
        ShootingAI shooting = Gun(turret, missile);
        // Gun starts every gun at 2 shots a burst. The turret raises this to 4 and the big turret
        // to 7.
        shooting.burstShotsMax = 4;

        GameObject mortar = Enemy("Mortar", EnemyHealth.EnemyType.Static, 4f, 1f, true);
        ParabolicWeapon lob = mortar.AddComponent<ParabolicWeapon>();
        // The shell is a second missile prefab built on the same blast.
        lob.missile = Missile("Shell", blast);

        GameObject laserEye = Enemy("Laser Eye", EnemyHealth.EnemyType.Static, 4f, 1f, true);
        ShootingAILaser laser = laserEye.AddComponent<ShootingAILaser>();
        laser.targetPlayer = true;
        laser.trackSpeed = 2f;
        laser.wallhitEffect = Engine.Prefab("Laser Hit");

        GameObject pew = Enemy("Pew", EnemyHealth.EnemyType.Static, 4f, 1f, true);
        EnemyWeaponPew pewGun = pew.AddComponent<EnemyWeaponPew>();
        pewGun.cooldown = 2f;
        // The pew was built with hitboxes on, so "Head" exists and carries the critical
        // EnemyHitbox that Hitbox added.
        pewGun.disruptingHitbox = pew.transform.Find("Head").GetComponent<EnemyHitbox>();
        // This fireball is a bare Projectile, with no gravity and no EnemyMissile. EnemyFireball
        // carries its hit instead.
        pewGun.projectile = Projectile("Fireball");
        EnemyFireball fireball = pewGun.projectile.AddComponent<EnemyFireball>();
        fireball.effect = Engine.Prefab("Fireball Burst");

        GameObject nest = Enemy("Nest", EnemyHealth.EnemyType.Static, 6f, 1f, true);
        // The tiny head has 1 hp and is in neither returned list. It reaches a floor only through
        // the nest's spawner, which holds its EnemyHealth.
        GameObject tinyHead = Walker("Tiny Head", 1f);
        tinyHead.AddComponent<TinyHead>();
        Melee(tinyHead, 1.5f).angle = 360f;
        Spawner spawner = nest.AddComponent<Spawner>();
        spawner.enemy = tinyHead.GetComponent<EnemyHealth>();

        GameObject ghost = Enemy("Ghost", EnemyHealth.EnemyType.Static, 3f, 1f, true);
        GhostAI haunt = ghost.AddComponent<GhostAI>();
        haunt.body = ghost.transform;
        haunt.teleportationEffect = Make("Teleportation Effect", ghost).AddComponent<PlayMakerFSM>();
        Gun(ghost, missile);

        GameObject brute = Walker("Brute", 10f);
        // The brute is set up like the chaser and fetched back with GetComponent each time. It
        // also has a speed of 7, a melee damage of 2 and 10 hp.
        brute.AddComponent<EnemyMovementChase>().body = brute;
        brute.GetComponent<EnemyMovementChase>().eyes = brute.transform.Find("Head");
        brute.GetComponent<EnemyMovementChase>().attackRange = 2.5f;
        brute.GetComponent<EnemyMovementChase>().speed = 7f;
        Melee(brute, 3f).damage = 2;
        GameObject bigTurret = Enemy("Big Turret", EnemyHealth.EnemyType.Static, 10f, 1f, true);
        Gun(bigTurret, missile).burstShotsMax = 7;
        // The brute comes first, so it is the champion that Floor passes to Room as the boss
        // layout.
        champions = new List<GameObject> { brute, bigTurret };

        // There are fifteen regular enemies, in a fixed order. Neither champion nor the tiny head
        // is among them.
        return new List<GameObject> { chaser, crawler, stalker, runner, charger, maddie, flyer, wanderer, mine, turret, mortar, laserEye, pew, nest, ghost };
    }

    // An enemy: its health and death, a body hitbox and, when it has one, a critical head.
    static GameObject Enemy(string name, EnemyHealth.EnemyType type, float hp, float height, bool hitboxes)
    {
        GameObject go = Engine.Prefab(name);
        go.tag = "Enemy";
        go.layer = EnemyLayer;
        EnemyHealth health = go.AddComponent<EnemyHealth>();
        health.myType = type;
        health.hp = hp;
        // The ground offset is straight down by the given height. For a height of 1 it is (0, -1,
        // 0).
        health.ground = Vector3.down * height;
        health.shieldRadius = 1.5f;
        // Each enemy gets its own 64 × 64 texture named after it.
        health.portrait = new Texture2D(64, 64) { name = name };
        go.AddComponent<Mortality>().deathSound = new AudioClip { name = "Death" };
        if (hitboxes)
        {
            // The body box spans -0.65 to 0.65 in height. The head, 0.5 on a side and centred 0.9
            // up, spans 0.65 to 1.15, so the critical spot sits right on top of the body.
            Hitbox(go, "Body", Vector3.zero, new Vector3(1f, 1.3f, 1f), false);
            Hitbox(go, "Head", Vector3.up * 0.9f, Vector3.one * 0.5f, true);
        }
        return go;
    }

    static void Hitbox(GameObject enemy, string name, Vector3 position, Vector3 size, bool critSpot)
    {
        // The layer argument overrides Box's GeometryLayer default, so the collider goes on
        // HitboxLayer.
        GameObject box = Box(name, enemy, position, size, HitboxLayer);
        box.tag = "EnemyHitbox";
        // This adds a MeshFilter alongside the MeshRenderer that Box gave it.
        box.AddComponent<MeshFilter>();
        box.AddComponent<EnemyHitbox>().critSpot = critSpot;
    }

    // An enemy that moves itself with a character controller.
    static GameObject Walker(string name, float hp)
    {
        // Every walker is a Moving enemy with a height of 1 and both hitboxes. Only its name and
        // hp differ.
        GameObject go = Enemy(name, EnemyHealth.EnemyType.Moving, hp, 1f, true);
        go.AddComponent<CharacterController>();
        return go;
    }

    static EnemyMeleeWeapon Melee(GameObject enemy, float range)
    {
        EnemyMeleeWeapon melee = enemy.AddComponent<EnemyMeleeWeapon>();
        melee.attackRange = range;
        // The defaults are a 0.3 delay and an "Attack" clip. Callers change the returned weapon
        // where they need to.
        melee.delayAfterAnimation = 0.3f;
        melee.attackSound = new AudioClip { name = "Attack" };
        return melee;
    }

    static ShootingAI Gun(GameObject enemy, GameObject missile)
    {
        // The gun lives on its own "Gun" child. Its projectile is the EnemyMissile of the missile,
        // so the prefab passed in should come from Missile.
        ShootingAI gun = Make("Gun", enemy).AddComponent<ShootingAI>();
        gun.projectile = missile.GetComponent<EnemyMissile>();
        // The defaults are 2 shots a burst, 2 seconds of reloading and 0.3 seconds between shots.
        gun.burstShotsMax = 2;
        gun.reloadingTime = 2f;
        gun.cooldown = 0.3f;
        return gun;
    }

    // A shot that flies on its own: a trigger with a rigidbody, on the default layer that guns hit.
    static GameObject Projectile(string name)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Rigidbody>().useGravity = false;
        // Each projectile gets a DestroyAfter with a time of 10.
        go.AddComponent<DestroyAfter>().time = 10f;
        return go;
    }

    static GameObject Missile(string name, GameObject blast)
    {
        GameObject go = Projectile(name);
        // Projectile switched gravity off, and a missile switches it back on, so missiles and
        // shells fall.
        go.GetComponent<Rigidbody>().useGravity = true;
        // The missile holds the blast's transform, not the blast's GameObject.
        go.AddComponent<EnemyMissile>().explosionPrefab = blast.transform;
        return go;
    }

    static GameObject Blast(string name, float radius)
    {
        GameObject go = Engine.Prefab(name);
        EnemyExposion blast = go.AddComponent<EnemyExposion>();
        blast.radius = radius;
        blast.timeToLive = 0.5f;
        blast.cameraShake = 1f;
        // A "Sphere" child is the object the explosion scales.
        blast.objectToScale = Make("Sphere", go).transform;
        return go;
    }

    static GameObject Shield()
    {
        GameObject go = Engine.Prefab("Shield");
        go.layer = HitboxLayer;
        go.AddComponent<SphereCollider>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<EnemyShield>();
        return go;
    }

    // The training dummy of the first room: it shows its health and never dies.
    static void Dummy(GameObject layout)
    {
        // The dummy is made as a child of the layout, not as a prefab. It gets no Mortality, no
        // EnemyLayer and no enemy type set here, and 999 hp.
        GameObject go = Make("Training Dummy", layout);
        go.tag = "Enemy";
        go.transform.localPosition = new Vector3(6f, 1f, -6f);
        EnemyHealth health = go.AddComponent<EnemyHealth>();
        health.hp = 999f;
        // It gets the same two hitboxes that Enemy gives, with a critical head that tops out at
        // 1.15.
        Hitbox(go, "Body", Vector3.zero, new Vector3(1f, 1.3f, 1f), false);
        Hitbox(go, "Head", Vector3.up * 0.9f, Vector3.one * 0.5f, true);
        GameObject sign = Make("Dummy Health", go);
        // The sign sits 1.5 up, just above the head's top at 1.15.
        sign.transform.localPosition = Vector3.up * 1.5f;
        sign.AddComponent<TextMesh>();
        sign.AddComponent<DisplayDummyHealth>().health = health;
    }
}
