/*
 * Breaks every destructable object and chest in the scene, then pulls loose items toward the
 * player. Activate starts the Pull coroutine, which damages each tagged object by 1 with a 0.05 s
 * gap between them. It then waits one more second and tweens every object tagged Resource,
 * ItemAbility, Weapon or ItemUpgrade over 1 s to a spot near the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Holoville.HOTween;
using Holoville.HOTween.Core;


public class GrabStuff : PlayerAbility
{
    /// <summary>
    /// Empty and without base.Init, so the ability keeps the field defaults: Continious type and a
    /// 5 s duration.
    /// </summary>
    public override void Init()
    {

    }

    protected override void Activate()
    {
        StartCoroutine(Pull());
    }

    public IEnumerator Pull()
    {

        List<GameObject> destructable = GameObject.FindGameObjectsWithTag("Destructable").ToList();
        foreach (GameObject go in destructable)
        {
            yield return new WaitForSeconds(0.05f);
            Destructable d = go.GetComponent<Destructable>();
            if (d)
            {
                d.Damage(1);
                
            }

        }

        List<GameObject> chests = GameObject.FindGameObjectsWithTag("Chest").ToList();
        foreach (GameObject go in chests)
        {
            yield return new WaitForSeconds(0.05f);
            Chest c = go.GetComponent<Chest>();
            if (c)
            {
                c.Damage(1);
            }
        }

        
        // The item tags are looked up only after this wait, so objects that gained those tags
        // while things were breaking are included.
        yield return new WaitForSeconds(1f);
        IEnumerable<Transform> resources = GameObject.FindGameObjectsWithTag("Resource").ToList().Select(go => go.transform);
        IEnumerable<Transform> itemAbilities = GameObject.FindGameObjectsWithTag("ItemAbility").ToList().Select(go => go.transform);
        IEnumerable<Transform> weapons = GameObject.FindGameObjectsWithTag("Weapon").ToList().Select(go => go.transform);
        IEnumerable<Transform> upgrades = GameObject.FindGameObjectsWithTag("ItemUpgrade").ToList().Select(go => go.transform);

        List<Transform> stuff = new List<Transform>();
        stuff.AddRange(resources);
        stuff.AddRange(itemAbilities);
        stuff.AddRange(weapons);
        stuff.AddRange(upgrades);

        foreach (Transform item in stuff)
        {

            // Puts each item 3 to 5 units from the player on the line toward it, at 0.7 above the
            // player's y. An item 20 units east ends up 3 to 5 units east.
            Vector3 pos = transform.position + (item.position - transform.position).normalized * Random.Range(3f, 5f);
            pos.y = transform.position.y + 0.7f;

            HOTween.To(item, 1.0f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutCirc));
        }
    }

    public override void WhileActive()
    {
        
    }
}
