/*
 * When enabled, picks a random PlayerAbility from the children of the "Abilities" object. It
 * spawns that ability's prefab at spawnPoint, assigns the ability to the prefab's SkillContainer,
 * and then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnRandomSkill : MonoBehaviour {
    public GameObject playerAbilities;

    public List<PlayerAbility> abilities;
    PlayerAbility myAbility;
    public Transform spawnPoint;
	// Use this for initialization
	void OnEnable () {
        playerAbilities = GameObject.Find("Abilities");
        Transform[] children = playerAbilities.GetComponentsInChildren<Transform>();
        foreach (Transform child in children) {
            PlayerAbility comp = child.GetComponent<PlayerAbility>();
            if (comp != null) {
                // Appends to the inspector list instead of replacing it, so entries set there also
                // take part in the draw.
                abilities.Add(comp);
            }
        }
        
        myAbility = abilities[Random.Range(0, abilities.Count)];

        GameObject skillObj = Instantiate(myAbility.prefab, spawnPoint.position, Quaternion.identity) as GameObject;
        // The spawned prefab must carry a SkillContainer for the assignment below.
        SkillContainer skill = skillObj.GetComponent<SkillContainer>();
        skill.ability = myAbility;
        Destroy(gameObject);

        
	}
	
}
