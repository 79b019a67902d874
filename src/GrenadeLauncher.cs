/*
 * Fires grenades whose launch speed and blast radius grow with the charge, copying each upgrade
 * flag onto every Grenade it spawns. Charge and ResetCharge keep speed tied to the base class's
 * charge value, and ResetCharge can refund a grenade for a full charge. The upgrade methods change
 * blast radius, ammo capacity and the number of grenades per shot.
 */
using Random = UnityEngine.Random;
using Holoville.HOTween;
using UnityEngine;

public class GrenadeLauncher : Weapon
{
    public float originalSpeed = 9;
    public float maxSpeed = 50;
    public float explosionRadius = 3;
    public bool stuckyBombs;
    public bool impactExplosion;
    public float explosiveDamage = 8;
    public bool enemyContactDetonation;
    public bool chargeSavesAmmo;
    public bool extraDamageManualDetonation;
    public bool mines;
    public bool lightningStorm;
    float explosionRadiusCharge;

    public override void Init()
    {
        base.Init();
        // Resets speed so charging starts from originalSpeed.
        barName = "Charge";
        speed = originalSpeed;
        upgrades.Add(new Weapon.WeaponUpgrade("shoot more grenades at once", tier2Price,  Multiple, this));
        upgrades.Add(new Weapon.WeaponUpgrade("always explodes on impact", tier1Price, "impactExplosion", this));
        upgrades.Add(new Weapon.WeaponUpgrade("carry more ammo", tier1Price, MoreAmmo, this));
        upgrades.Add(new Weapon.WeaponUpgrade("bigger explosion", tier1Price, BiggerExplosion, this));
        upgrades.Add(new Weapon.WeaponUpgrade("fully charged shot gives grenade back", tier2Price, "chargeSavesAmmo", this));
        upgrades.Add(new Weapon.WeaponUpgrade("Shoot grenade while it's in the air for extra damage", tier1Price, "extraDamageManualDetonation", this));
        upgrades.Add(new Weapon.WeaponUpgrade("Shoot grenade while it's in the air for lightning storm", tier1Price, "lightningStorm", this));
    }

    /// <summary>
    /// Radius is multiplied by 1.5, or divided back on removal: 3 becomes 4.5.
    /// </summary>
    void BiggerExplosion(bool remove = false)
    {
        if (remove)
        {
            explosionRadius /= 1.5f;
        }
        else
        {
            explosionRadius *= 1.5f;
        }
    }

    void MoreAmmo(bool remove = false)
    {
        if (remove)
        {
            maxAmmo /= 2;
            ammo -= maxAmmo / 2;
        }
        else
        {
            // Doubling capacity also grants the added half as ammo: max 10 becomes 20 and ammo
            // rises by 10.
            maxAmmo *= 2;
            ammo += maxAmmo / 2;
        }
    }

    void Multiple(bool remove = false)
    {
        if(remove)
        {
            pellets = 1;
            scatter = 0;
        }
        else
        {
            // Four grenades per shot with a slight spread; removal restores a single exact shot.
            pellets = 4;
            scatter = 0.05f;
        }
    }
    public override void Charge()
    {
        base.Charge();
        // Speed rises linearly with charge: 9 at charge 0, 29.5 at 0.5 and 50 at 1.
        speed = originalSpeed + charge * (maxSpeed - originalSpeed);
    }

    public override void ResetCharge()
    {
        // The refund is tested before the base reset runs, while charge still holds the released
        // value.
        if (charge >= 1 && chargeSavesAmmo)
        {
            AddAmmo(1);
        }
        base.ResetCharge();
        // Restores launch speed for the next throw.
        speed = originalSpeed;
        explosionRadiusCharge = 0;
    }

    public override void ShootProjectile()
    {


        // Crosshair aiming: the hit point under the screen centre, or 120 units along the ray if
        // nothing is hit.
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
            Vector3 dirWithScatter = Vector3.Slerp(dir, Random.onUnitSphere, scatter);
            spawn.transform.rotation = Quaternion.LookRotation(dirWithScatter);

            Transform t = Instantiate(projectile, spawn.position, spawn.rotation) as Transform;
            t.GetComponent<Grenade>().sticky = stuckyBombs;
            t.GetComponent<Grenade>().explodeOnImpact = impactExplosion;
            t.GetComponent<Grenade>().damage = explosiveDamage;
            t.GetComponent<Grenade>().minDamage = explosiveDamage;
            // Radius grows with charge: a base of 3 at charge 1 gives 6.
            t.GetComponent<Grenade>().explRadus = explosionRadius + charge * explosionRadius;
            t.GetComponent<Grenade>().isMine = mines;
            t.GetComponent<Grenade>().explodeOnEnemyContact = enemyContactDetonation;
            t.GetComponent<Grenade>().extraDamageOnManualDetonation = extraDamageManualDetonation;
            t.GetComponent<Grenade>().lightning = lightningStorm;
            // An instant impulse along the aim, so more charge gives a faster launch.
            t.rigidbody.AddForce(spawn.forward * speed, ForceMode.Impulse);
            if (addTorque)
            {
                t.rigidbody.AddTorque(transform.TransformDirection(torqueAxis) * speed * 3);
            }
        }
    }
}
