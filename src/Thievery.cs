/*
 * Player ability that robs whatever the camera is aimed at. Vending machines, slot machines and
 * enemy hitboxes put coins in the player's pocket, and a locked, unopened chest is opened. Each
 * object can be robbed once, tracked in robbed; anything else is refunded with a popup.
 */
using UnityEngine;
using System.Collections;

public class Thievery : PlayerAbility {
	
	int layerMask;
	public GameObject effect;
	Collectable itemToSwap;
	
	
	
	GameObject g;
	GameManager logic;
	
	PlayerPocket pocket;
	ArrayList robbed = new ArrayList();
	
	public override void Init () {
		logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		abilityType = Type.OneShot;
		
		// Everything but the player, its shots and the enemies' bodies.
		layerMask = 103424;
		layerMask = ~layerMask;
	}
	protected override void Activate () {
		pocket = player.GetComponent<PlayerPocket>();
		
		Vector3 fwd  = Camera.main.transform.forward;
		Ray ray = new Ray(Camera.main.transform.position, fwd);
		RaycastHit hit;
		
		// A ray that hits nothing ends the activation with no popup and no refund.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			g = hit.transform.gameObject;
			
			if (g.CompareTag("VendingMachine") || g.CompareTag("Chest") || g.CompareTag("EnemyHitbox") || g.CompareTag("SlotMachine")) {
				
				if (!robbed.Contains(g))
				{
					// The object is marked before its type is checked, so even the refunded branch
					// counts it as robbed.
					robbed.Add(g);
					
					EnemyHitbox eh = g.GetComponent<EnemyHitbox>();
					VendingMachine m = g.GetComponent<VendingMachine>();
					SlotMachine slot = g.GetComponent<SlotMachine>();
					Chest ch = g.GetComponent<Chest>();
					if (m)
					{
						// Integer Random.Range excludes its top, so this gives 1 or 2 coins, and
						// exactly 1 for slot machines and hitboxes.
						int coinsToAdd = Random.Range(1, 3);
						pocket.addCoins(coinsToAdd);
					}
					else if (slot)
					{
						int coinsToAdd = Random.Range(1, 2);
						pocket.addCoins(coinsToAdd);
					}
					else if (eh && !robbed.Contains(eh.health))
					{
						int coinsToAdd = Random.Range(1, 2);
						pocket.addCoins(coinsToAdd);
						// The shared health object is recorded too, so other hitboxes of the same
						// enemy pay nothing more.
						robbed.Add(eh.health);
					}
					else if (ch && !ch.opened && ch.keysNeeded > 0)
					{
						// Only chests that still need keys count, so an unlocked or already opened
						// chest falls through to the refund.
						ch.Open();
					}
					else
					{
						Refund();
						hud.ShowPopup("No money to steal, no locks to pick", true);
					}
				}
				else 
				{
					Refund();
					hud.ShowPopup("Already robbed", true);
				}

			}
			else {
				hud.ShowPopup("No money to steal, no locks to pick", true);
				Refund();
			}
		}
	}
	public override void WhileActive () {
		
	}
	public override void Stop() {
		base.Stop();
	}
}
