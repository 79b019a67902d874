/*
 * Sets enemies within radius on fire once, shortly after the object is enabled, and removes itself
 * after timeToStay. OnEnable sizes the visual to the sphere's diameter and records the time.
 * Update runs the area effect once 0.05 real seconds have passed, and exploded keeps it from
 * running again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerFireballExplosion : MonoBehaviour
{
    private float appeared;

    private bool exploded = false;

    public GameObject fire;

    public float radius = 15f;

    public int damage = 15;

    public Transform objectToScale;

    public float duration = 5;

    public float timeToStay = 1f;

    void OnEnable()
    {

        if (objectToScale)
        {
            // radius 15 gives a scale of 30, the diameter.
            objectToScale.localScale = new Vector3(radius * 2, radius * 2, radius * 2);
        }

        Destroy(gameObject, timeToStay);
        appeared = Time.realtimeSinceStartup;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void Update()
    {
        if (appeared + 0.05 < Time.realtimeSinceStartup && !exploded)
        {
            exploded = true;
            AreaDamageEnemies(transform.position, radius, damage);
        }
    }

    void AreaDamageEnemies(Vector3 location, float radius, int damage)
    {

        // Holds each EnemyHealth already hit, so an enemy with several hitboxes in the sphere is
        // set on fire once, not once per hitbox.
        List<EnemyHealth> hischGetroffen = new List<EnemyHealth>();
        Collider[] hitColliders = Physics.OverlapSphere(location, radius);

        foreach (Collider hit in hitColliders)
        {
            EnemyHitbox eh = hit.GetComponent<EnemyHitbox>();

            if (eh != null)
            {
                EnemyHealth e = eh.health;

                if (e != null && !hischGetroffen.Contains(e))
                {
                    hischGetroffen.Add(e); 
                    e.SetOnFire(duration, damage);

                    GameObject fireEffect = Instantiate(fire, eh.gameObject.transform.position, Quaternion.identity) as GameObject;

                    // The fire effect sits under a new holder parented to the enemy, so it follows
                    // the enemy until it is destroyed after duration.
                    GameObject holder = new GameObject();
                    holder.transform.parent = e.gameObject.transform;
                    fireEffect.transform.parent = holder.transform;


                    Destroy(fireEffect, duration);

                }

            }

        }


    }
}
