/*
 * Holds the player's active ability in the first slot and lets the player trade it for ability
 * containers lying in the world. Start caches the HUD, stats and mana components, and can pick a
 * random starting ability. Update raycasts from the screen centre when Use is pressed and passes
 * any hit ability container to SwapAbility. SwapAbility drops the held ability back as a pickup
 * and takes the new one. The Ability button runs whatever ability is held.
 */
using UnityEngine;
using System.Linq;

public class AbilitiesSlots : MonoBehaviour {

	public PlayerAbility first;
	public PlayerAbility second;
	public bool assignRandomAbility;
	private PlayerStats _ps;
	public float startMana = 2f;
	private HUD hud;
	private Memory memory;
	private PlayerMana pm;
	public AudioClip swapSound;
	private AudioSource audio;

	void Start () {
		audio=gameObject.AddComponent<AudioSource>();
		audio.clip=swapSound;
		hud=GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
		_ps=gameObject.GetComponent<PlayerStats>();
		pm=GetComponent<PlayerMana>();
		// RandomAbility writes to _ps and pm, so it must run after they are fetched above.
		if(assignRandomAbility)RandomAbility();
		if(first!=null)
		{
			// Max mana is set to the held ability's cost, and mana starts full.
			pm.maxMana=first.manaCost;
			pm.mana=first.manaCost;
		}
		memory=GetComponent<Memory>();
	}

	public void RandomAbility()
	{
		GameObject abilities=GameObject.Find("Abilities");
		// Shuffle followed by Last picks one child ability at random; Last throws if Abilities has
		// no PlayerAbility children.
		PlayerAbility ability=abilities.GetComponentsInChildren<PlayerAbility>().Shuffle().Last();
		first=ability;
		_ps.maxMana=ability.manaCost;
		pm.mana=pm.maxMana;
	}

	void OnLevelWasLoaded()
	{
		// The HUD is fetched again after each scene load so popups go to the HUD in the new scene.
		hud=GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
	}

	void SwapAbility(ref PlayerAbility slot, GameObject container)
	{
		memory.itemPickedUp=true;
		SkillContainer c = container.GetComponent<SkillContainer>();
		_ps.maxMana=c.ability.manaCost;
		hud.ShowPopup(c.ability.aName+" - right click to use",true);
		audio.Play();
		// Clamps mana to the new maximum so a cheaper ability does not start over its cap.
		if(pm.mana>pm.maxMana) pm.mana=pm.maxMana;
		if(c!=null)
		{
			// Swap
			if(slot)
			{
				if(slot.isActive)slot.Stop();
				// The old ability is spawned at the player as a pickup and moved over half a
				// second to the spot of the taken container, so the two trade places.
				GameObject goSwap = Instantiate(slot.prefab, transform.position, transform.rotation) as GameObject;
				iTween.MoveTo(goSwap, iTween.Hash("position", container.transform.position, "time",.5f,"easetype", "easeOutSine"));
				SkillContainer skC = goSwap.GetComponent<SkillContainer>();
				skC.ability = slot;
				skC.random = false;
			}else{
				// With an empty slot, mana is simply set to the new ability's cost.
				pm.mana=c.ability.manaCost;
			}

			// Remove original
			container.AddComponent<PickUpAndRemove>();

			// Give ability
			slot = c.ability;

			container.GetComponent<SkillContainer>().enabled=false;
		}
	}

	/// <summary>
	/// Unity objects convert to false when null or destroyed, so this is true if either slot holds
	/// a live ability.
	/// </summary>
	public bool hasMagic{get{return first || second;}}

	// Update is called once per frame
	void Update () {
		if(InputHandler.GetButtonDownInGame("Use"))
		{
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0));
			RaycastHit hit;

			if(Physics.Raycast(ray, out hit, 5f, 1 << 11))
			{// 11 is trigger layer
				GameObject goSwap = hit.transform.gameObject;
				
				if(goSwap.CompareTag("ItemAbility"))
				{
					SwapAbility(ref first, goSwap);
					return;
				}	
			}
		}
		if(InputHandler.GetButtonDownInGame("Ability") && first!=null)first.Execute();
	}
}
