/*
 * Repeatedly sets enemies within radius on fire. OnEnable sizes the visual to the sphere's
 * diameter and schedules Pulse every pulse seconds, the first after one interval.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerFireballPulsing : MonoBehaviour
{
    public bool checkVisibility;

    private float appeared;

    private bool exploded = false;

    public GameObject fire;

    public float radius = 15f;

    public float damage = 15;

    public Transform objectToScale;

    public float pulse = 0.5f;

    public float duration = 5;

    public float timeToLive = 10;

    void OnEnable()
    {

        if (objectToScale)
        {
            objectToScale.localScale = new Vector3(radius * 2, radius * 2, radius * 2);
        }

        // With pulse 0.5 the area effect runs at 0.5, 1.0, 1.5 s and keeps repeating.
        InvokeRepeating("Pulse", pulse, pulse);

    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void Update()
    {

    }


    void Pulse()
    {
        AreaDamageEnemies(transform.position, radius, damage);
    }

    void AreaDamageEnemies(Vector3 location, float radius, float damage)
    {

        // Created fresh each pulse, so it only stops an enemy with several hitboxes from being lit
        // twice within the same pulse. Every pulse relights each enemy still in range.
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

                    eh.AttachEffect(fire, duration);
                }
            }
        }
    }
}
