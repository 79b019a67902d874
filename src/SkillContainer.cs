/*
 * A Collectable that carries a player ability. When random is set, it picks one of the
 * PlayerAbility components under the "Abilities" object, skipping the two the player already
 * holds. It then tints the eye mesh and copies the ability's name and description.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillContainer : Collectable {
    public bool random = true;
    public PlayerAbility ability;
    public GameObject toolTipPrefab;
    public GameObject eyeMesh;

	// Use this for initialization
	void Awake () {
        itemType = ItemType.Skill;
        if (random) {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player) {
                GameObject abilities = GameObject.Find("Abilities");
                AbilitiesSlots playerSlots = player.GetComponent<AbilitiesSlots>();
                List<PlayerAbility> possible = new List<PlayerAbility>();
                Transform[] children = abilities.GetComponentsInChildren<Transform>();
                foreach (Transform child in children) {
                    PlayerAbility comp = child.GetComponent<PlayerAbility>();
                    if (comp != null) {
                        possible.Add(comp);
                    }
                }
                // Draws again until the pick differs from both player slots, so at least one
                // ability outside those slots must exist for the loop to end.
                do {
                    ability = possible[Random.Range(0, possible.Count)];
                }
                while (ability == playerSlots.first || ability == playerSlots.second);
            }
            // Also runs when no Player was found, and then uses the ability assigned in the
            // inspector.
            eyeMesh.renderer.materials[1].color = ability.color;
            itemName = ability.aName;
            description = ability.description;
        }
	}
}
