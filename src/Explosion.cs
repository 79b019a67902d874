/*
 * When cast for one mana, damages every EnemyHealth and pushes every Rigidbody whose collider lies
 * within 15 units of the player. A sphere effect at the player grows to that radius over 0.5 s and
 * is then destroyed.
 */
using System;
using UnityEngine;

public class Explosion : PlayerAbility
{
    public Transform explosionEffect;

    public override void Init()
    {
        abilityType = Type.OneShot;
        manaCost = 1;
    }

    protected override void Activate()
    {
        AreaDamageEnemies(player.transform.position, 15f, 10f);

    }

    /// <summary>
    /// Damage falls off linearly with the distance from location to the enemy's origin. At radius
    /// 15 and damage 10, an enemy 6 units away gets pct 0.6 and (int)6 damage; the int cast
    /// truncates, so small fractions become 0.
    /// </summary>
    void AreaDamageEnemies(Vector3 location, float radius, float damage)
    {

        // create an object for the explosion and let it grow, then destroy it
        Transform explosion = Instantiate(explosionEffect, player.transform.position, Quaternion.identity) as Transform;
        // Starts at zero scale so the tween grows it to radius in 0.5 s, the same delay the
        // Destroy below uses.
        explosion.localScale = new Vector3(0f, 0f, 0f);
        iTween.ScaleTo(explosion.gameObject, iTween.Hash("scale", new Vector3(radius, radius, radius), "time", 0.5f, "easetype", "easeInOutQuart"));

        Destroy(explosion.gameObject, 0.5f);

        Collider[] hitColliders = Physics.OverlapSphere(location, radius);

        foreach (Collider hit in hitColliders)
        {
            EnemyHealth eh = hit.GetComponent<EnemyHealth>();

            if (eh != null)
            {
                float distance = (location - eh.transform.position).magnitude;
                float pct = 1f - distance / radius;
                eh.Damage((int)(damage * pct), transform.position, false);
            }

            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
            {
                rb.AddExplosionForce(1000, transform.position, radius);
            }
        }

    }


}
