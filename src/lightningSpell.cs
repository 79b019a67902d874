/*
 * Casts a burst of lightning rays from the camera along its view direction for one mana. Each ray
 * that hits something draws a 0.3 s lightning effect from the ability's position to the hit point
 * and spawns a Lightning prefab there. A hit on an enemy hitbox also deals damage directly and
 * hands the damage and that hitbox to the spawned Lightning.
 */
using System;
using UnityEngine;

public class LightningSpell : PlayerAbility
{

    public Lightning LightningPrefab;

    public GameObject effect;

    public GameObject effectLighting;

    public int amount = 4;
    public int damage = 3;
    public float scatter = 0;

    public Color c1 = Color.cyan;
    public Color c2 = Color.white;

    private float orFov;
    private Vector3 direction;

    private int layerMask;

    public override void Init()
    {

        abilityType = Type.OneShot;
        manaCost = 1;

        layerMask = 103424;
        // The constant is inverted, so rays hit every layer except those set in it.
        layerMask = ~layerMask;
    }

    protected override void Activate()
    {

        Vector3 direction = Camera.main.transform.forward;
        float effectDuration = 0.3f;

        for (int i = 0; i < amount; i++)
        {
            // At the default scatter of 0 every ray goes straight along the view, so with amount 4
            // and damage 3 the same hitbox gets four Damage(3) calls.
            Ray ray = new Ray(Camera.main.transform.position, Vector3.Slerp(direction, UnityEngine.Random.onUnitSphere, scatter));

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {

                //attach lightning effect
                GameObject holder = new GameObject();

                holder.AddComponent<LightningEffect>();

                LightningEffect script = holder.GetComponent<LightningEffect>();

                script.c1 = c1;
                script.c2 = c2;

                script.CreateEffect(transform.position, hit.point, effectDuration);

                Destroy(holder, effectDuration);

                GameObject l = Instantiate(LightningPrefab.gameObject, hit.point, Quaternion.identity) as GameObject;

                EnemyHitbox eh = hit.collider.gameObject.GetComponent<EnemyHitbox>();

                if (eh != null)
                {
                    eh.Damage(damage);
                    l.GetComponent<Lightning>().damage = damage;
                    l.GetComponent<Lightning>().addStartHitbox(eh);
                }
            }
        }
    }

    public override void WhileActive()
    {

    }

    public override void Stop()
    {
        base.Stop();

    }

}
