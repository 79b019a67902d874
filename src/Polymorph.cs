/*
 * Player ability that transmutes whatever the camera is looking at. A collectable is rerolled into
 * a different reward, a chest, vending machine or slot machine into another special object, and an
 * enemy spawner egg into another egg. Activate picks the case, shakes the target, disables its
 * collider and schedules the matching swap half a second later. The swap reads the target from the
 * shared field g, asks GameManager for a replacement, records it in made and destroys the
 * original, and targets found in made are refused.
 */
using UnityEngine;
using System.Collections;

public class Polymorph : PlayerAbility {
	
	int layerMask;
	public GameObject effect;
	
	Collectable itemToSwap;
	/// <summary>
	/// Objects this ability has produced, so a result cannot be transmuted again.
	/// </summary>
	ArrayList made = new ArrayList();
	
	GameObject g;
	GameManager logic;
	
	public override void Init () {
		logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		layerMask = 526848;
	}
	protected override void Activate () {
		
		Vector3 fwd  = Camera.main.transform.forward;
		Ray ray = new Ray(Camera.main.transform.position, fwd);
		RaycastHit hit;
		
		// Only colliders on the mask's layers are hit; a ray that hits nothing is refunded.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			g = hit.transform.gameObject;
			Collectable col = g.GetComponent<Collectable>();
			EnemySpawnerEgg egg = g.GetComponent<EnemySpawnerEgg>();
			
			if (col && !made.Contains(g)) {
				ApplyEffect(g);
				// Disabling the collider keeps the target from being hit again during the
				// half-second wait.
				g.collider.enabled = false;
				itemToSwap = col;
				// Swap reads g and itemToSwap when it runs, so they hold whatever the latest
				// Activate stored.
				Invoke("Swap", .5f);
				Instantiate(effect, g.transform.position, Quaternion.identity);
			}
			else if ((g.CompareTag("Chest") && !made.Contains(g)) || 
				(g.CompareTag("VendingMachine") && !made.Contains(g)) || 
				(g.CompareTag("SlotMachine") && !made.Contains(g)))  {
					ApplyEffect(g);
					g.collider.enabled = false;
					// Kept so the replacement faces the way the original did; SwapSpecial and
					// SwapEgg share it.
					savedRotation = g.transform.rotation;
					Invoke("SwapSpecial", .5f);
					Instantiate(effect, new Vector3(g.transform.position.x, g.transform.position.y + 1, g.transform.position.z), Quaternion.identity);
			}
			else if (egg && !made.Contains(g)) {
					ApplyEffect(g);
					g.collider.enabled = false;
					savedRotation = g.transform.rotation;
					Invoke("SwapEgg", .5f);
					Instantiate(effect, new Vector3(g.transform.position.x, g.transform.position.y + 1, g.transform.position.z), Quaternion.identity);
			}
			else {
				Refund();
				hud.ShowPopup("Can't transmute this", true);
			}
		}
		else {
			Refund();
			hud.ShowPopup("Can't transmute this", true);
		}
	}
	
	void ApplyEffect(GameObject g) {
		// The shake lasts .5 seconds, matching the delay before the swap.
		iTween.ShakeScale(g, iTween.Hash("amount",new Vector3(1,1,1),"time",.5f));
	}
	
	Quaternion savedRotation;
	void SwapSpecial () {
		GameObject swapped = null;
		
		swapped = logic.SwapSpecial(g.transform.position, g);
		ApplyEffect(swapped);
		made.Add(swapped);
		
		swapped.transform.rotation = savedRotation;
		
		Destroy(g);
	}
	void SwapEgg () {
		GameObject swapped = null;
		
		swapped = logic.SwapEgg(g.transform.position);
		ApplyEffect(swapped);
		made.Add(swapped);
		
		swapped.transform.rotation = savedRotation;
		
		EnemySpawnerEgg newEgg = swapped.GetComponent<EnemySpawnerEgg>();
		EnemySpawnerEgg oldEgg = g.GetComponent<EnemySpawnerEgg>();
		// The index is taken before any change, so a new egg can take the old egg's slot in the
		// room's list.
		int eggIndex = oldEgg.room.eggs.IndexOf(oldEgg.transform);
		if (newEgg)
		{
			oldEgg.room.eggs[eggIndex] = newEgg.transform;
			
			LevelGeneration levelLogic = GameObject.FindGameObjectWithTag("LevelGeneration").GetComponent<LevelGeneration>();
			// The new egg gets a random enemy from the level's pool and inherits the old egg's
			// room and alarm handler.
			newEgg.AssignEnemy(levelLogic.enemies[Random.Range(0, levelLogic.enemies.Count)]);
			
			newEgg.room = oldEgg.room;
			newEgg.OnAlarm = oldEgg.OnAlarm;
		}
		else
		{
			// A replacement that is not an egg simply drops the old egg from the room.
			oldEgg.room.eggs.Remove(oldEgg.transform);
		}
		
		
		Destroy(g);
	}
	
	void Swap () {
		
		GameObject swapped = null;
		
		
		if (itemToSwap.itemType == Collectable.ItemType.Resource) {
			
			// 95 percent of resources become a small reward of a different resource type, and the
			// rest become a big reward.
			if (Random.Range(0f,1f) < .95f)
			{
				Resource res = g.GetComponent<Resource>();
				do
				{
					// Each rejected roll is destroyed before the next one, so only the accepted
					// result remains.
					if (swapped) Destroy(swapped);
					swapped = logic.RollForSmallReward(g.transform.position, true, false, 0f);
				}
				while (swapped.GetComponent<Resource>().resourceType == res.resourceType);
			}
			else
			{
				swapped = logic.RollForBigReward(g.transform.position, true, true, 0);
			}
			
		}
		else {
			Collectable col = g.GetComponent<Collectable>();
			
			bool found = false;
			// Rerolls big rewards until the result is not a weapon of the same type; a result that
			// is not a weapon is accepted at once.
			if (col.itemType == Collectable.ItemType.Gun)
			{
				while (!found)
				{
					if (swapped) Destroy(swapped);
					
					swapped = logic.RollForBigReward(g.transform.position, true, true, 0);
					
					ItemWeapon w = swapped.GetComponent<ItemWeapon>();
					if (w)
					{
						if (w.type != g.GetComponent<ItemWeapon>().type)
						{
							found = true;
						}
					}
					else
					{
						found = true;
					}
				
				}
			}
			// Same rule for upgrades, compared by their upgrade field.
			if (col.itemType == Collectable.ItemType.Upgrade)
			{
				while (!found)
				{
					if (swapped) Destroy(swapped);
					
					swapped = logic.RollForBigReward(g.transform.position, true, true, 0);
					
					ItemUpgrade w = swapped.GetComponent<ItemUpgrade>();
					if (w)
					{
						if (w.upgrade != g.GetComponent<ItemUpgrade>().upgrade)
						{
							found = true;
						}
					}
					else
					{
						found = true;
					}
				
				}
			}
			// Same rule for skills, compared by ability.
			if (col.itemType == Collectable.ItemType.Skill)
			{
				while (!found)
				{
					if (swapped) Destroy(swapped);
					
					swapped = logic.RollForBigReward(g.transform.position, true, true, 0);
					
					SkillContainer w = swapped.GetComponent<SkillContainer>();
					if (w)
					{
						if (w.ability != g.GetComponent<SkillContainer>().ability)
						{
							found = true;
						}
					}
					else
					{
						found = true;
					}
				
				}
			}
			
			
		}
		// For an item type other than resource, gun, upgrade or skill, no roll is made and swapped
		// stays null here.
		made.Add(swapped);
		Destroy(g);
	}
	public override void WhileActive () {
		
	}
	public override void Stop () {
		base.Stop();
	}
}
