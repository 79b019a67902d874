/*
 * Drives one thrown grenade. A timer set in Start detonates it from Update unless it is a mine,
 * and collisions can detonate, stick or arm it. Being damaged as a Damagable either detonates it
 * or, with the lightning flag, strikes nearby enemies instead. Explode checks the blast sphere for
 * enemy hitboxes to update the no-miss record, spawns the effect with damage and radius, then
 * removes the grenade while its particle trail fades. GrenadeLauncher sets the public flags right
 * after spawning, and any collision clears the mid-air bonuses.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Grenade : Damagable
{
    public GameObject effect;
    public float damage = 5;
    public float minDamage = 2;
    public float timer = 2;
    public float explRadus = 3;
    /// <summary>
    /// Absolute time, on timeSinceLevelLoad, at which a non-mine detonates.
    /// </summary>
    float explosionTime;
    public bool sticky;
    public bool explodeOnEnemyContact;
    public bool explodeOnImpact;
    public bool isMine;
    /// <summary>
    /// Set on first collision; a mine detonates on enemy triggers only once charged.
    /// </summary>
    public bool charged;
    public Color color = Color.red;
    public ParticleSystem particles;
    public bool extraDamageOnManualDetonation;
    private bool hitEnemy = false;
    public bool lightning;
    public GameObject lightningPrefab;
    public GameObject lightningSphere;




    void Start()
    {
        explosionTime = Time.timeSinceLevelLoad + timer;
    }

    void Update()
    {
        // Mines ignore the timer and wait for OnTriggerEnter or Damage.
        if (Time.timeSinceLevelLoad >= explosionTime && !isMine)
        {
            Explode(false);
        }
    }


    void Explode(bool extraDamage = false)
    {
        hitEnemy = false;
        // Any enemy hitbox inside the radius counts as a hit; if there is none, the player's
        // noMisses record is cleared.
        Collider[] cols = Physics.OverlapSphere(transform.position, explRadus);
        foreach (var c in cols)
        {
            if (c != null)
            {
                EnemyHitbox eh = c.GetComponent<EnemyHitbox>();
                if (eh != null)
                {
                    hitEnemy = true;
                }
            }
        }
        if (!hitEnemy)
        {
            GameManager.Instance.memory.noMisses = false;
        }
        if (effect)
        {
            var ef = Instantiate(effect, transform.position, transform.rotation) as GameObject;
            Destroy(ef, 2);

            PlayerRocketExplosion pre = ef.GetComponent<PlayerRocketExplosion>();
            if (pre)
            {

                // Manual detonation bonus: damage and minimum damage are multiplied by 100 and the
                // radius doubled, so 8 and radius 3 become 800 and 6.
                if (extraDamage)
                {
                    pre.damage = damage * 100;
                    pre.minDamage = minDamage * 100;
                    pre.radius = explRadus * 2;
                }
                else
                {
                    pre.damage = damage;
                    pre.minDamage = minDamage;
                    pre.radius = explRadus;
                }
            }
        }
        // Destroy takes effect at frame end, so the particle handling below still runs.
        // Unparenting keeps the trail alive after the grenade goes, and the trail is removed once
        // its last particles expire.
        Destroy(gameObject);
        if (particles)
        {
            particles.transform.parent = null;
            particles.enableEmission = false;
            Destroy(particles.gameObject, particles.startLifetime + 1);
        }
    }

    public override void Damage(float dmg)
    {
        if (lightning)
        {
            GameObject l = Instantiate(lightningSphere, transform.position, transform.rotation) as GameObject;
            // The sphere shrinks to nothing over 0.3 s after a 0.3 s delay and is removed after 2
            // s.
            HOTween.To(l.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutSine).Delay(0.3f));
            Destroy(l, 2);
            // Each enemy within 50 units takes 6 damage and gets a lightning line from the
            // grenade. This path skips Explode, so there is no blast and no miss check.
            List<EnemyHealth> enemiesInRange = Helpers.EnemiesInRange(transform.position, 50, false);


            foreach (EnemyHealth eh in enemiesInRange)
            {

                 eh.Damage(6, Vector3.zero);

                GameObject lr = new GameObject();
                lr.AddComponent<LightningEffect>();
                LightningEffect ef = lr.GetComponent<LightningEffect>();
                ef.startWidth = 0.5f;
                ef.endWidth = 0.1f;
                ef.c1 = color;
                ef.c2 = color;
                ef.CreateEffect(transform.position, eh.GetCenter(), .5f);
                Destroy(lr, 1);
            }

            Destroy(gameObject);
            if (particles)
            {
                particles.transform.parent = null;
                particles.enableEmission = false;
                Destroy(particles.gameObject, particles.startLifetime + 1);
            }
        }
        else
        {
            Explode(extraDamageOnManualDetonation);
        }
    }
    void OnCollisionEnter(Collision other)
    {
        // Any contact clears the mid-air bonuses, so shooting the grenade pays off only before it
        // first touches something; contact also arms mines.
        lightning = false;
        charged = true;
        extraDamageOnManualDetonation = false;
        // Impact detonation ignores objects tagged PlayerProjectile, so the player's own shots do
        // not trigger it this way.
        if (explodeOnImpact && !other.gameObject.CompareTag("PlayerProjectile"))
        {
            Explode(false);
        }

        if (sticky)
        {
            // Sticky grenades freeze and sit under a new empty child of what they hit, following
            // it as it moves.
            rigidbody.isKinematic = true;
            GameObject newParent = new GameObject();
            newParent.transform.parent = other.transform;
            transform.parent = newParent.transform;
        }
        else if (other.gameObject.CompareTag("EnemyHitbox") && explodeOnEnemyContact && !explodeOnImpact)
        {
            // Enemy-contact detonation applies only to grenades that are neither sticky nor set to
            // explode on impact.
            Explode(false);
        }

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("EnemyHitbox") || other.CompareTag("Enemy"))
            if (isMine && charged)
            {
                Explode(false);
            }
    }
}
