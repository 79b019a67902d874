/*
 * Runs a flame weapon. While Fire is held, Update emits flame particles and can push the player
 * opposite the camera's view. ShootProjectile spawns projectiles aimed at the screen centre and
 * subscribes OnHit to each one. Their hits come back to OnHit, which ignites enemies, counts
 * misses and, with the cooking upgrade, turns collectables into fuel. OnHit and Update share the
 * cooking state (burningitem, cookTick) and missesCount, and Update clears them when Fire is
 * released. OnEnable copies lifetime and speed into the particle system, so later changes appear
 * there only after the next enable.
 */
using Random = UnityEngine.Random;
using Holoville.HOTween;
using UnityEngine;

public class FlameThrower : Weapon
{

    public int particleAmount = 500;
    public float lifetime = 1;
    public float afterburnDamage = 2;
    public float afterburnDuration = 2;
    public float propellSpeed = 5;
    public bool propell;
    public bool coinsDamage;
    public bool transmutate;
    public ParticleSystem flameParticles;
    /// <summary>
    /// Collectable being cooked right now; each further consecutive hit on the same object advances
    /// cookTick.
    /// </summary>
    GameObject burningitem;
    int cookTick = 0;
    PlayerPocket pocket;
    private bool destroyProjectiles = true;


    public override void Init()
    {
        base.Init();
        // The methods passed here take a remove flag that undoes their change; the strings match
        // this class's bool fields propell, transmutate and coinsDamage.
        upgrades.Add(new Weapon.WeaponUpgrade("more damage", tier2Price, DoubleDamage, this));
        upgrades.Add(new Weapon.WeaponUpgrade("longer afterburn", tier2Price, Afterburn, this));
        upgrades.Add(new Weapon.WeaponUpgrade("flying", tier1Price, "propell", this));
        upgrades.Add(new Weapon.WeaponUpgrade("flames go farther", tier2Price, Distance, this));
        upgrades.Add(new Weapon.WeaponUpgrade("cook items to make fuel", tier1Price, "transmutate", this));
        upgrades.Add(new Weapon.WeaponUpgrade("coins add damage", tier2Price, "coinsDamage", this));
    }
    void OnEnable()
    {
        base.OnEnable();
        pocket = player.GetComponent<PlayerPocket>();
        // Particles live 0.1 s longer than the projectiles, which get lifetime in ShootProjectile;
        // at the same speed the visible flame reaches slightly past where hits end.
        flameParticles.startLifetime = lifetime + 0.1f;
        flameParticles.startSpeed = speed;
    }
    /// <summary>
    /// Scales afterburn duration and damage by 1.5, and divides by the same factor on removal, so 2
    /// becomes 3 and goes back to 2.
    /// </summary>
    void Afterburn(bool remove = false)
    {
        if (remove)
        {
            afterburnDuration /= 1.5f;
            afterburnDamage /= 1.5f;
        }
        else
        {
            afterburnDuration *= 1.5f;
            afterburnDamage *= 1.5f;
        }

    }

    /// <summary>
    /// Consecutive projectile hits on nothing enemy-related; reaching this count clears the
    /// player's noMisses flag.
    /// </summary>
    public int maxMisses = 3;
    private int missesCount = 0;


    /// <summary>
    /// Doubles or halves projectile lifetime, which sets how far flames travel at a fixed speed: 1
    /// s becomes 2 s.
    /// </summary>
    void Distance(bool remove = false)
    {
        if (remove)
        {
            lifetime /= 2;
        }
        else
        {
            lifetime *= 2;
        }
    }

    /// <summary>
    /// Multiplies damage by 1.5, or divides by it on removal: 4 becomes 6 and back to 4.
    /// </summary>
    void DoubleDamage(bool remove = false)
    {
        if (remove)
        {
            damage /= 1.5f;
        }
        else
        {
            damage *= 1.5f;
        }
    }
    public override void Update()
    {
        base.Update();

        if (InputHandler.GetButtonDownInGame("Fire"))
        {
            audioSourceShot.Play();
        }


        if (InputHandler.GetButtonInGame("Fire") && continuousFire)
        {
            if (flameParticles)
            {
                // Emission scales with frame time so the rate stays near particleAmount per
                // second. The cast truncates, so 500 at 60 fps (deltaTime about 0.0167) emits 8
                // particles a frame.
                flameParticles.Emit((int)(particleAmount * Time.deltaTime));
            }

            if (propell)
            {
                SimpleControls sc = player.GetComponent<SimpleControls>();

                // Thrust applies while airborne. On the ground it applies only when the camera
                // pitch is between 45 and 90 degrees; Unity reports eulerAngles.x in 0–360 with
                // positive values looking down, so aiming steeply down lifts the player off.
                if (!sc.grounded || (Camera.main.transform.rotation.eulerAngles.x < 90 && Camera.main.transform.rotation.eulerAngles.x > 45))
                {
                    // Pushes opposite the camera's forward direction at propellSpeed, like recoil
                    // from the flame.
                    sc.Fly(-Camera.main.transform.forward * propellSpeed);
                }
            }
        }
        if (InputHandler.GetButtonUpInGame("Fire"))
        {
            // Releasing Fire ends a burst, so cooking progress and the miss streak start over on
            // the next press.
            cookTick = 0;
            missesCount = 0;
            burningitem = null;
            audioSourceShot.Stop();
        }
    }

    void OnDisable()
    {
        audioSourceShot.Stop();
    }

    /// <summary>
    /// Handler for each projectile's OnHit event, subscribed in ShootProjectile.
    /// </summary>
    void OnHit(PlayerProjectile sender, GameObject hitObject)
    {
            EnemyMissile enemyMissile = hitObject.GetComponent<EnemyMissile>();
        if (enemyMissile != null)
        {
            enemyMissile.Damage(2);
        }

            EnemyHitbox eh = hitObject.GetComponent<EnemyHitbox>();
            EnemyShield es = hitObject.GetComponent<EnemyShield>();
        if (eh != null)
        {
            eh.health.SetOnFire(afterburnDamage, afterburnDuration);
            eh.AttachEffect(fire, afterburnDuration);
            // The double-damage effect also shows when the projectile carries more than base
            // damage, which the coinsDamage bonus causes.
            if (playerStats.damageModifier > 1 || sender.damage > damage)
            {
                Instantiate(doubleDamageEffect, sender.transform.position, Quaternion.identity);
            }
        }
 

            // Shields and enemy missiles count as hits, so they break a miss streak even without
            // hitbox damage.
            if (eh == null && enemyMissile == null && es == null)
            {
                missesCount++;
                if (missesCount >= maxMisses)
                {
                    player.GetComponent<Memory>().noMisses = false;
                }
            }
            else
            {
                missesCount = 0;
            }

        if (transmutate)
        {
            Collectable c = hitObject.GetComponent<Collectable>();
            if (c)
            {
                Resource r = hitObject.GetComponent<Resource>();
                // Fuel is skipped so cooked output cannot be cooked again.
                if (r && r.resourceType == Resource.Type.Fuel)
                {
                    return;
                }
                // Trace: the first hit on an item only records it. Hits two to five raise cookTick
                // to 4, and on the fifth (cookTick above 3) the item is replaced by a fuel
                // resource holding 50.
                if (burningitem == hitObject)
                {
                    cookTick++;
                    if (cookTick > 3)
                    {
                        cookTick = 0;
                        burningitem = null;
                        Resource d = (Resource)Instantiate(ammoPrefab, hitObject.transform.position, hitObject.transform.rotation);
                        // The new resource scales up from zero over 0.3 s.
                        HOTween.From(d.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero));
                        d.amount = 50;
                        Destroy(hitObject);
                    }
                }
                else
                {
                    cookTick = 0;
                }
                burningitem = hitObject;
            }
            else
            {
                // Hitting anything that is not a collectable breaks the cooking chain.
                cookTick = 0;
                burningitem = null;
            }
        }
    }

    public override void ShootProjectile()
    {


        // Aims at whatever lies under the screen centre, or at a point 120 units along the view
        // ray if nothing in layerMask is hit, so projectiles converge on the crosshair target.
        Ray r = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        Vector3 dir;

        if (Physics.Raycast(r, out hit, Mathf.Infinity, layerMask))
        {
            dir = hit.point - spawn.position;
            spawn.transform.LookAt(hit.point);
        }
        else
        {
            dir = r.GetPoint(120) - spawn.position;
            spawn.transform.LookAt(r.GetPoint(120));
        }

        dir = dir.normalized;

        for (int i = 0; i < pellets; i++)
        {
            var positionOffset = 0f;
            // Slerp toward a random direction by scatter: 0 keeps the aim exact and 1 makes it
            // fully random.
            Vector3 dirWithScatter = Vector3.Slerp(dir, Random.onUnitSphere, scatter);
            spawn.transform.rotation = Quaternion.LookRotation(dirWithScatter);

            Transform p = Instantiate(projectile, spawn.position, spawn.rotation) as Transform;
            // Each projectile reports its hits back to OnHit on this weapon.
            p.GetComponent<PlayerProjectile>().OnHit += OnHit;
            p.GetComponent<PlayerProjectile>().lifetime = lifetime;
            if (coinsDamage)
            {
                // Coin bonus of 0.015 per coin: 100 coins add 1.5 damage.
                p.GetComponent<PlayerProjectile>().damage = damage + pocket.coins * 0.015f;
            }
            else
            {
                p.GetComponent<PlayerProjectile>().damage = damage;
            }
            p.GetComponent<PlayerProjectile>().speed = speed;
            p.GetComponent<PlayerProjectile>().ignoreTriggers = false;

        }
    }
}
