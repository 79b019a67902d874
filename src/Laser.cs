/*
 * Runs a continuous beam weapon. ShootHitscan deals the damage, while LateUpdate only draws the
 * beam, impact effect and sound from the camera to what it points at. One line and one effect
 * object are created once, parented to the player, and shown or hidden as Fire is pressed and
 * released or the weapon is disabled. ShootHitscan casts one ray per pellet and applies damage and
 * upgrades. It shares the miss counter (reset on each press) and damageDealt (cleared on release)
 * with LateUpdate. Secret button positions are gathered on enable, on level load and after one is
 * hit, and they feed the detector tint.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Laser : Weapon
{
    int hits = 0;
    public bool airAmmo;
    public bool setOnFire;
    public bool xray;
    public bool detector;
    public bool manaRegen;
    Transform laserLine;
    Transform eff;
    float l;
    /// <summary>
    /// Weapon damage summed over consecutive hits on the same enemy; reaching damageUntilBurns
    /// starts ignition.
    /// </summary>
    float damageDealt;
    /// <summary>
    /// EnemyHealth of the last hitbox struck while setOnFire was on, used to detect consecutive
    /// hits.
    /// </summary>
    EnemyHealth lastEnemy;
    private float damageUntilBurns = 1f;
    public bool oddCoinsDamage;
    public float detectionRange = 30;
    public Color secretColor = new Color();
    List<Vector3> secretPositions;

    PlayerPocket pocket;
    PlayerHealth health;

    public int maxMisses = 3;
    private int missesCount = 0;

    private void OnLevelWasLoaded(int level)
    {
        // Refreshes the secret list for the new level.
        secretPositions = GameObject.FindGameObjectsWithTag("SecretButton").Select(b => b.transform.position).ToList();
    }
    public override void Init()
    {
        base.Init();
        upgrades.Add(new Weapon.WeaponUpgrade("more damage", tier2Price, DoubleDamage, this));
        upgrades.Add(new Weapon.WeaponUpgrade("ammo only spent when grounded", tier2Price, "airAmmo", this));
        upgrades.Add(new Weapon.WeaponUpgrade("cut trough", tier1Price, Cut, this));
        upgrades.Add(new Weapon.WeaponUpgrade("sets on fire", tier2Price, "setOnFire", this));
        upgrades.Add(new Weapon.WeaponUpgrade("odd number of coins gives damage boost", tier2Price, "oddCoinsDamage", this));
        upgrades.Add(new Weapon.WeaponUpgrade("detect secrets", tier2Price, "detector", this));
        upgrades.Add(new Weapon.WeaponUpgrade("see what's in the egg", tier1Price, "xray", this));
        upgrades.Add(new Weapon.WeaponUpgrade("regenerates mana on hit", tier2Price, "manaRegen", this));
    }
    void OnEnable()
    {
        base.OnEnable();
        pocket = player.GetComponent<PlayerPocket>();
        health = player.GetComponent<PlayerHealth>();
        secretPositions = GameObject.FindGameObjectsWithTag("SecretButton").Select(b => b.transform.position).ToList();

        if (!laserLine)
        {
            // Created only when missing, so re-enabling reuses the same line and effect.
            laserLine = Instantiate(lineTrail) as Transform;
        }
        if (!eff)
        {
            eff = Instantiate(effect) as Transform;
        }
        eff.transform.parent = player.transform;
        laserLine.transform.parent = player.transform;
        // Hidden until Fire is pressed in LateUpdate.
        laserLine.gameObject.SetActive(false);
        eff.gameObject.SetActive(false);

        hits = 0;

    }

    void Cut(bool remove = false)
    {
        if (remove)
        {
            // Removal sets an inverted mask that hits every layer except the listed ones; the
            // upgrade instead limits hits to a fixed list of layers, changing what the beam stops
            // at.
            layerMask = ~(1 << 10 | 1 << 11 | 1 << 12 | 1 << 15 | 1 << 16 | 1 << 20 | 1 << 24);
        }
        else
        {
            layerMask = 1 << 13 | 1 << 14 | 1 << 17 | 1 << 18 | 1 << 19 | 1 << 20 | 1 << 21 | 1 << 25;
        }
    }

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

    void Update()
    {
        base.Update();

        // While the upgrade is on, infiniteAmmo follows the grounded state every frame, so ammo is
        // spent only on the ground.
        if (airAmmo)
        {
            if (!player.GetComponent<CharacterController>().isGrounded)
            {
                infiniteAmmo = true;
            }
            else
            {
                infiniteAmmo = false;
            }
        }
    }
    void LateUpdate()
    {
        if (InputHandler.GetButtonDownInGame("Fire"))
        {
            missesCount = 0;
            // The line and effect are recreated here too in case they were destroyed since
            // OnEnable.
            if (!laserLine)
            {
                laserLine = Instantiate(lineTrail) as Transform;
            }
            if (!eff)
            {
                eff = Instantiate(effect) as Transform;
            }
            laserLine.gameObject.SetActive(true);
            eff.gameObject.SetActive(true);
            audioSourceShot.Play();

        }

        if (InputHandler.GetButtonInGame("Fire"))
        {
            if (!audioSourceShot.isPlaying)
            {
            }

            var dir = Camera.main.transform.forward;

            RaycastHit hit;
            // A visual ray along the camera's forward axis, without scatter; if it hits nothing,
            // the line keeps its last positions.
            if (Physics.Raycast(Camera.main.transform.position, dir, out hit, Mathf.Infinity, layerMask))


            {
                if (effect != null)
                {
                    eff.position = hit.point;
                    eff.rotation = Quaternion.LookRotation(hit.normal);
                }

                if (lineTrail != null)
                {
                    // A random width each frame gives the beam a flicker.
                    var width = Random.Range(0.05f, 0.1f);
                    l += 0.1f;
                    if (l > 1) l = 0;

                    var lr = laserLine.GetComponent<LineRenderer>();
                    if (detector)
                    {
                        bool detectsSecret = false;
                        foreach (var position in secretPositions)
                        {
                            // Squared distances avoid a square root: range 30 compares against
                            // 900.
                            if ((position - hit.point).sqrMagnitude < detectionRange * detectionRange)
                            {
                                detectsSecret = true;
                            }
                        }

                        Color color;
                        if (detectsSecret)
                        {
                            // A secret nearby widens the beam to 0.15–0.25 and tints both line and
                            // effect; otherwise both are tinted white.
                            width = Random.Range(0.15f, 0.25f);
                            color = secretColor;
                        }
                        else
                        {
                            color = new Color(1, 1, 1, 1);
                        }

                        laserLine.gameObject.renderer.material.SetColor("_TintColor", color);
                        eff.gameObject.renderer.material.SetColor("_TintColor", color);
                    }

                    

                    // The beam runs from spawn to the hit point and tapers to 0.05.
                    lr.SetPosition(0, spawn.position);
                    lr.SetPosition(1, hit.point);
                    lr.SetWidth(width, 0.05f);
                }
            }
        }
        // The beam also stops when the player dies, not only on release.
        // The release is seen even while a menu has taken the input.
        if (cInput.GetButtonUp("Fire") || health.hp <= 0)
        {
            // Clearing damageDealt makes ignition build up from zero again on the next burst.
            damageDealt = 0;
            audioSourceShot.Stop();
            laserLine.gameObject.SetActive(false);
            eff.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Hides the beam whenever the weapon is disabled, not only on release.
    /// </summary>
    void OnDisable()
    {
        audioSourceShot.Stop();
        laserLine.gameObject.SetActive(false);
        eff.gameObject.SetActive(false);
    }

    public override void ShootHitscan()
    {


        var dir = Camera.main.transform.forward;

        for (int i = 0; i < pellets; i++)
        {
            // Each pellet leans toward a random direction by scatter; 0 keeps it on the crosshair.
            Vector3 dirWithScatter = Vector3.Slerp(dir, Random.onUnitSphere, scatter);
            Ray r = new Ray(Camera.main.transform.position, dirWithScatter);

            RaycastHit hit;
            if (Physics.Raycast(r, out hit, Mathf.Infinity, layerMask))
            {

                Damagable dm = hit.collider.GetComponent(typeof(Damagable)) as Damagable;
                if (dm != null)
                {
                    if (manaRegen)
                    {
                        // Mana grows by 0.01 for each pellet that hits any Damagable.
                        player.GetComponent<PlayerMana>().AddMana(0.01f, true);
                    }
                    if (oddCoinsDamage)
                    {
                        // An odd coin count doubles the damage: 7 coins deal double and 8 coins
                        // deal normal damage.
                        if (pocket.coins % 2 == 1)
                        {
                            dm.Damage(damage * 2);
                        }
                        else
                        {
                            dm.Damage(damage);
                        }
                    }
                    else
                    {
                        dm.Damage(damage);
                    }

                    if (dm.gameObject.CompareTag("SecretButton"))
                    {
                        // Hitting a secret button re-reads the secret positions so the detector
                        // uses the current set.
                        secretPositions = GameObject.FindGameObjectsWithTag("SecretButton").Select(b => b.transform.position).ToList();
                    }
                }

                if (xray)
                {
                    EnemySpawnerEgg se = hit.collider.gameObject.GetComponent(typeof(EnemySpawnerEgg)) as EnemySpawnerEgg;
                    Debug.Log(se);
                    if (se != null)
                    {
                        se.SeeTrough();
                    }
                }


                EnemyHitbox eh = hit.collider.gameObject.GetComponent(typeof(EnemyHitbox)) as EnemyHitbox;
                EnemyMissile enemyMissile = hit.collider.gameObject.GetComponent(typeof(EnemyMissile)) as EnemyMissile;
                EnemyShield es = hit.collider.gameObject.GetComponent(typeof(EnemyShield)) as EnemyShield;
                if (eh != null)
                {
                    if (eh.critSpot)
                    {
                        Instantiate(critEffect, hit.point, Quaternion.identity);
                    }
                    if (playerStats.damageModifier > 1)
                    {
                        Instantiate(doubleDamageEffect, hit.point, Quaternion.identity);
                    }
                    if (setOnFire)
                    {
                        // Trace with damage 0.4: the first hit on a new enemy resets the sum, then
                        // it goes 0.4, 0.8, 1.2. From that fourth hit on, each hit ignites the
                        // enemy with 2 damage for 2 duration. The sum uses base damage, not the
                        // odd-coin double.
                        if (lastEnemy == eh.health)
                        {
                            damageDealt += damage;
                            if (damageDealt >= damageUntilBurns)
                            {
                                eh.health.SetOnFire(2, 2);
                                eh.AttachEffect(fire, 2);
                            }
                        }
                        else
                        {
                            damageDealt = 0;
                        }
                        lastEnemy = eh.health;
                    }
                }
                else
                {
                    // Any pellet that hits something other than an enemy hitbox breaks the
                    // ignition chain.
                    damageDealt = 0;
                }

                // Three non-enemy hits in a row since the last press clear noMisses, and hitting
                // an enemy, missile or shield resets the count. Rays that hit nothing are not
                // counted.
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
            }
        }
    }
}
