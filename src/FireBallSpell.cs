/*
 * Launches a spread of fireball prefabs toward whatever the screen centre points at, or straight
 * up when rain is set. Activate first turns the ability's own transform toward the target. For
 * each fireball it then blends the aim with a random direction and gives the new prefab an impulse
 * along the result.
 */
using System;
using UnityEngine;

public class FireBallSpell : PlayerAbility
{

    public GameObject fireballPrefab;

    public float speed = 20f;

    public int numberOfFireballs = 5;

    public float scatter = 0.05f;

    private float orFov;
    private Vector3 direction;

    public bool rain=false;

    private int layerMask;

    public override void Init()
    {

        abilityType = Type.OneShot;

        layerMask = Pathfinding.Tags.layerMaskIgnorePlEnDebr;
    }

    protected override void Activate()
    {

        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        Vector3 direction;

        if (!rain)
        {
            // With no hit, aims at a point 120 units along the view ray.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                direction = hit.point - transform.position;
                transform.LookAt(hit.point);
            }
            else
            {
                direction = ray.GetPoint(120) - transform.position;
                transform.LookAt(ray.GetPoint(120));
            }
        }
        else
        {
            direction = Vector3.up;
        }


        for (int i = 0; i < numberOfFireballs; i++)
        {
            Vector3 newDir;
            // Slerp by scatter moves the aim that fraction of the way toward a random unit vector;
            // at 0.05 each fireball leans 5% toward it, and at 0 all fly along direction.
            newDir = Vector3.Slerp(direction, UnityEngine.Random.onUnitSphere, scatter);
            transform.rotation = Quaternion.LookRotation(newDir);

            GameObject fireBall = Instantiate(fireballPrefab, transform.position, transform.rotation) as GameObject;
            // With scatter 0 the fireballs share one speed as well as one direction; otherwise
            // each speed varies by up to 3 either way.
            if (scatter > 0)
            {
                fireBall.rigidbody.AddForce(transform.forward * (speed + UnityEngine.Random.Range(-3f, 3f)), ForceMode.Impulse);
            }
            else
            {
                fireBall.rigidbody.AddForce(transform.forward * speed, ForceMode.Impulse);
            }
        }
    }

    public override void WhileActive()
    {

    }

    public override void Stop()
    {
        base.Stop();

        player.GetComponent<SimpleControls>().enabled = true;
    }

}
