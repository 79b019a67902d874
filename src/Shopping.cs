/*
 * Runs the in-world shops and slot machines for the player. Each frame, Update casts a short ray
 * from the screen centre when Use is pressed. On an open vending machine it stocks the machine on
 * the first visit (stockMachine), points the local lists at that stock (GetStock) and builds one
 * button per offer (DisplayStock and AddButton). Each button calls a purchase handler: items and
 * upgrades are paid in coins, a reset is paid in keys. The handlers then restock or refresh the
 * buttons. UpdateButtons greys out offers the player can't afford and moves the close button below
 * the list. ExitShop hides everything and gives input back 0.1 s later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;


public class Shopping : MonoBehaviour {
	
	public int restockCost=1;
	public int randomUpgradeCost=1;
	public Font font;
	public GUISkin guiSkin;
	
	public GUISkin guiSkinInactive;
	
	private Vector2 _scrollPosition = new Vector2();
	
	/// <summary>
	/// True while the shop menu is open; it gates the exit keys and blocks opening another machine.
	/// </summary>
	private bool isActive;
	
	/// <summary>
	/// These hold the same list objects as the current machine (set by GetStock), so removing from
	/// them also removes from the machine's stock.
	/// </summary>
	private List<Weapon.WeaponUpgrade> upgrades;
	private List<GameObject> items;
	private List<GameObject> resources;
	
	private Weapon.WeaponUpgrade secretUpgrade;
	
	private WeaponSwitching _ws;
	
	private GameObject player;
	
	private GameManager logic;
	
	private VendingMachine machine;
	
	private PlayerPocket pocket;
	
	private bool upgraded;
	public GameObject buttonPrefab;
	
	public List<GameObject> buttons=new List<GameObject>();
	public GameObject shopContainer;
	[HideInInspector]
	public GameObject resetButton;
	
	public float space=10f;
	
	public float exitButtonOffset=20f;
	
	public GameObject closeButton;
	
	/// <summary>
	/// Local y of the most recently added button; UpdateButtons puts the close button below it.
	/// </summary>
	private float lastButtonPos;
	
	
	void Start(){
		player=GameObject.FindGameObjectWithTag("Player");
		pocket=player.GetComponent<PlayerPocket>();
		logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		_ws=player.GetComponent<WeaponSwitching>();
	}
	
	
	void Update(){
		
		if(isActive && Input.GetKeyDown(KeyCode.K) && player.GetComponent<Cheats>().cheatMode){
			
			DebugReset();
			
		}
		
		
		// The return matters: ExitShop clears isActive, so without it the open branch below could
		// run in the same frame.
		if(isActive && ((Input.GetKeyDown(KeyCode.Escape)) || cInput.GetButtonDown("Use"))) {
			
			ExitShop();
			
			return;
			
		}
		
		if (InputHandler.GetButtonDownInGame("Use") && !isActive) //If no menu is open
		{
			Ray ray = Camera.main.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));
			RaycastHit hit;
			
			// Layer 9 only; with the 5-unit limit, the player must look straight at a machine that
			// is close by.
			int layerMask = 1 << 9; //Just collide with Vending Machines
			
			if (Physics.Raycast (ray, out hit, 5f, layerMask))
			{   
				
				var go= hit.transform.gameObject;
				
				if(go.CompareTag("VendingMachine")){
					machine = go.GetComponent<VendingMachine>();
					
					if(machine.isOpen){//Only open the shop if it's open!
						isActive=true;
						
						// Stock is rolled once per machine, and later visits show what is left.
						if(!machine.visited){
							machine.visited=true;
							stockMachine(machine);
						}
						GetStock(machine);
						Screen.lockCursor = false;
						InputHandler.inGame=false;
						DisplayStock();
					}
				} else if (go.CompareTag("SlotMachine")){
					var slot = go.GetComponent<SlotMachine>();
					// Each roll needs moves left and no roll in progress; it costs one coin, or 1
					// damage if the player has no coins.
					if(slot.moves>0){
						if(pocket.coins>=1){
							if(!slot.rolling){
							pocket.removeCoins(1);
							slot.Roll();
							}
						} else {
							if(!slot.rolling){
							player.GetComponent<PlayerHealth>().Damage(1,Vector3.zero);
							slot.Roll();
							}
						}
					}
				}
			}
			
			
		};
	}
	
	/// <summary>
	/// Copies list references, not contents, so call it after every stockMachine.
	/// </summary>
	void GetStock(VendingMachine machine){
		upgrades=machine.upgrades;
		resources=machine.resources;
		items=machine.items;
		secretUpgrade=machine.secretUpgrade;
	}
	
	void stockMachine(VendingMachine machine){
		
		// About a 20% chance to offer a reset, but never again once the machine has been reset.
		if(UnityEngine.Random.Range(0f,1f)>0.8f && !machine.wasReset){
			machine.canReset=true;
		}
		
		
		if(machine.myType == VendingMachine.MachineType.Items){
			
			int limit = machine.itemsInStock;
			
			// The int Random.Range excludes max, e.g. min 2, max 5 gives 2 to 4 small rewards;
			// with itemsInStock 5 and a roll of 4, limit is 1, so a big reward has a 70% chance.
			int itemCount = UnityEngine.Random.Range(machine.min, machine.max);
			
			limit-=itemCount;
			
			for(int i = 0; i< itemCount; i++){
				GameObject res = null;
				// Rerolls until the reward is not a coin, since coins are the shop's currency.
				// Each roll is deactivated so it stays hidden until bought; a rejected coin is
				// destroyed.
				do {
					if(res) Destroy(res);
					res= logic.RollForSmallReward(machine.spawn.position+UnityEngine.Random.insideUnitSphere*.3f, true, true,0);
					res.SetActive(false);
				} while(res.GetComponent<Resource>().resourceType==Resource.Type.Coin);
				
				machine.resources.Add(res);
			}
			
			if(limit>0 && UnityEngine.Random.Range(0f,1f)>0.3f){
				var item= logic.RollForBigReward(machine.spawn.position+UnityEngine.Random.insideUnitSphere*.3f, true, true,0);
				
				machine.resources.Add(item);
				item.SetActive(false);
			}
			
			
			
		} else if(machine.myType == VendingMachine.MachineType.Upgrades){
			
			int itemCount=3;
			
			
			// Takes the first three not-yet-unlocked upgrades of obtained weapons after Shuffle,
			// or fewer if fewer remain.
			machine.upgrades = _ws.weapons
				.Where(w=>w.obtained)
					.SelectMany(u=>u.GetComponent<Weapon>().upgrades)
					.Where(u=>!u.unlocked) //Only take those that are not unlocked
					.Shuffle()
					.Take(itemCount).ToList();
			
			
		} else if(machine.myType == VendingMachine.MachineType.RandomUpgrade){
			
			machine.randomUpgrade=true;
			
			
			
			// None when no unlocked-able upgrade remains on any obtained weapon.
			machine.secretUpgrade= _ws.weapons
				.Where(w=>w.obtained)
					.SelectMany(u=>u.GetComponent<Weapon>().upgrades)
					.Where(u=>!u.unlocked) //Only take those that are not unlocked
					.Shuffle().FirstOrDefault();
			
			
		} 
		
	}
	
	/// <summary>
	/// count numbers the buttons from 1 in the order added, and AddButton uses it for their
	/// vertical slot. Collectables have a fixed price of 13; upgrade offers appear only while the
	/// machine has a series left.
	/// </summary>
	public void DisplayStock(){
		isActive=true;
		
		int count = 0;
		
		switch(machine.myType){
				
			case VendingMachine.MachineType.Items:
				
				foreach(var g in resources){
					
					var resource = g.GetComponent<Resource>();
					
					var item= g.GetComponent<Collectable>();
					
					int cost=0;
					
					string title=string.Empty;
					
					if(resource!=null){
						cost=resource.cost;
						title=resource.resourceType.ToString();
					} else if(item!=null){
						cost=13;
						title=item.itemName+string.Empty;
					}
					
					
					count++;
					var button = AddButton(title, cost, count);
					
					button.item=g;
					button.price=cost; //Update price
					
					button.OnClickedItem+=ButtonClickedItem;
					
					
					
				}
				
				
				break;
				
			case VendingMachine.MachineType.Upgrades:
				if(machine.upgradesSeriesAvailable>0)
					foreach(var u in upgrades){
						
						if(!u.unlocked){ //Only display those that are not yet unlocked
							count++;
							string title= u.weapon.weaponName + ": " + u.upgradeName;
							int cost= u.cost;
							
							var button= AddButton(title, cost, count);
							
							button.upgrade=u; //Update weapon up
							button.OnClickedUpgrade+=ButtonClickedUpgrade;
						}
				
					}
				break;
				
				
			case VendingMachine.MachineType.RandomUpgrade:
				// One entry at randomUpgradeCost that does not tell which upgrade it sells.
				if(machine.upgradesSeriesAvailable>0 && secretUpgrade!=null){
					count++;
					var button= AddButton("Random upgrade", randomUpgradeCost, count);
					button.upgrade=secretUpgrade;
					button.OnClickedUpgrade+=ButtonClickedUpgrade;
				}
				break;
				
				
				
		}
		
		
		
		// The reset button is always added last and is priced in keys, so its currency sprite is
		// switched to the key sprite.
		if(machine.canReset){
			count++;
			var button = AddButton("Reset", restockCost, count);
			resetButton=button.gameObject;
			button.currency.spriteName= button.key.name;
			
			button.reset=true;
			
			button.OnClickedReset+= Reset;
			
		}
		
		// The close button grows from zero at the origin; UpdateButtons later tweens it below the
		// last button.
		closeButton.transform.localScale= new Vector3(0,0,0);
		closeButton.transform.localPosition= new Vector3(0,0,0);
		exitTweener1= HOTween.To(closeButton.transform,0.4f,
				new TweenParms().Prop("localScale",new Vector3(1,1,1)).Ease(EaseType.EaseOutBack)
				);
		
		UpdateButtons();
		
	}
	
	
	
	/// <summary>
	/// Bounds are measured before the scale is set to zero. Slot y = -pos*(h+space) + (h+space)/2;
	/// with h 40 and space 10, pos 1 gives -25 and pos 2 gives -75. The delay staggers buttons by
	/// 0.1 s each. The coins check here also greys a key-priced reset, and UpdateButtons re-checks
	/// that against keys.
	/// </summary>
	private ShopButton AddButton(string title, int cost, int pos){
		var butt=NGUITools.AddChild(shopContainer,buttonPrefab);
		
		var button = butt.GetComponent<ShopButton>();
		
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(butt.transform);
		
		butt.transform.localPosition= new Vector3(0,0,0);
		
		butt.transform.localScale= new Vector3(0,0,0);
		
		button.costLabel.text=cost+string.Empty;
		button.title.text=title;
		button.price=cost;
		
		if(cost>pocket.coins){
			
			butt.GetComponent<UIButton>().isEnabled=false;
			
		}
		
		var t1=HOTween.To(butt.transform,0.4f,new TweenParms()
			.Prop("localPosition",new Vector3(0, -pos*(b.size.y+space)+(b.size.y+space)/2, 0))
			.Ease(EaseType.EaseOutBack).Delay(buttons.Count()*0.1f));
		var t2=HOTween.To(butt.transform,0.4f,new TweenParms()
			.Prop("localScale",new Vector3(1,1,1))
			.Ease(EaseType.EaseOutBack));

		lastButtonPos=-pos*(b.size.y+space)+(b.size.y+space)/2;
		
		
		buttons.Add(butt);
		return button;
	}
	
	/// <summary>
	/// A reset guarantees at least one upgrade series so the new upgrade stock is shown. It clears,
	/// restocks and rebuilds the buttons; DisplayStock is delayed 0.3 s so the hide tweens finish
	/// first.
	/// </summary>
	private void Reset(GameObject g, int cost){
		if(machine.upgradesSeriesAvailable==0){
			machine.upgradesSeriesAvailable=1;
		}
		
		machine.canReset=false;
		machine.wasReset=true;
		pocket.useKeys(cost);
		if(machine.upgrades!=null)
			machine.upgrades.Clear();
		if(machine.items!=null)
			machine.items.Clear();
		if(machine.resources!=null)
			machine.resources.Clear();
		stockMachine(machine);
		GetStock(machine);
		HideButtons();
		Invoke("DisplayStock",0.3f);
		
		var t1=HOTween.To(resetButton.transform,0.3f,new TweenParms()
			.Prop("localScale",new Vector3(0,0,0))
			.Ease(EaseType.EaseInOutExpo));
		
		Destroy(resetButton, 1.1f);
		resetButton.collider.enabled=false;
			
			
		buttons.Remove(resetButton);
		
	}
	
	/// <summary>
	/// Restocks for free on K in cheat mode, leaving the reset flags and the series count as they
	/// are.
	/// </summary>
	private void DebugReset(){
		
		if(machine.upgrades!=null)
			machine.upgrades.Clear();
		if(machine.items!=null)
			machine.items.Clear();
		if(machine.resources!=null)
			machine.resources.Clear();
		stockMachine(machine);
		GetStock(machine);
		HideButtons();
		Invoke("DisplayStock",0.3f);
		
	}
	
	/// <summary>
	/// Buying an upgrade uses up one series and rerolls the whole machine. If no series or reset is
	/// left, the shop closes and the machine is disabled. UpdateButtons runs after HideButtons has
	/// emptied the list, so it only moves the close button.
	/// </summary>
	private void ButtonClickedUpgrade(Weapon.WeaponUpgrade u, int cost){
		
		pocket.removeCoins(cost);
		
		u.Aquire();
		
		machine.upgradesSeriesAvailable--;
		
		if(machine.upgrades!=null)
			machine.upgrades.Clear();
		machine.items.Clear();
		machine.resources.Clear();
		
		stockMachine(machine); //refresh
		GetStock(machine);
		
		HideButtons(); //Hide and show again
		UpdateButtons();
		if(machine.upgradesSeriesAvailable>0 || machine.canReset){
			DisplayStock(); //Show new offers
		} else { 
			ExitShop(); //Exit shop when nothing can be bought anymore
			
			machine.Disable();
		}
		
		
	}
	Tweener exitTweener1;
	Tweener exitTweener2;
	
	/// <summary>
	/// Pending close-button tweens are killed so they don't fight the shrink tween. Time scale is
	/// set back to 1.
	/// </summary>
	public void ExitShop(){
		HideButtons();
		
		isActive = false;
		Screen.lockCursor = true;
		
		Time.timeScale=1;
		if(exitTweener2!=null)
			exitTweener2.Kill();
		
		
		if(exitTweener1!=null)
			exitTweener1.Kill();
		
		exitTweener1 = HOTween.To(closeButton.transform,0.3f,new TweenParms()
			.Prop("localScale",new Vector3(0,0,0))
			.Ease(EaseType.EaseInOutExpo));
		
		Invoke("ReleaseControls", 0.1f);
	}
	
	/// <summary>
	/// The object was kept inactive at the spawn point, so activating it drops the bought reward
	/// into the world.
	/// </summary>
	private void ButtonClickedItem(GameObject g, int cost){
		
		pocket.removeCoins(cost);
		
		resources.Remove(g);
		g.SetActive(true);
		
		UpdateButtons();
		
	}
	
	/// <summary>
	/// A purchased button shrinks and stops taking clicks, and once every button is purchased the
	/// shop closes for good. Other buttons are checked against coins, and the reset button against
	/// keys. Coin-priced buttons are only ever disabled here, never re-enabled.
	/// </summary>
	void UpdateButtons(){
		
		for(int i=0;i<buttons.Count();i++){
			var q= buttons[i];
			
			if(q.GetComponent<ShopButton>().purchased ){
				var t1=HOTween.To(q.transform,0.3f,new TweenParms()
				.Prop("localScale",new Vector3(0,0,0))
				.Ease(EaseType.EaseInOutExpo));
				q.collider.enabled=false;
				
				if(buttons.All(x=>x.GetComponent<ShopButton>().purchased)){
					ExitShop();
					machine.Disable();
				}
				
			} else if(q.GetComponent<ShopButton>().price > pocket.coins && !q.GetComponent<ShopButton>().reset ){
				q.GetComponent<UIButton>().isEnabled=false;
			} else if(q.GetComponent<ShopButton>().price > pocket.keys && q.GetComponent<ShopButton>().reset ){
				q.GetComponent<UIButton>().isEnabled=false;
			} else if(q.GetComponent<ShopButton>().price <= pocket.keys && q.GetComponent<ShopButton>().reset ){
				q.GetComponent<UIButton>().isEnabled=true;
			}
			
		}
		
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(closeButton.transform);
		UIWidget w= closeButton.GetComponent<UIWidget>();
		// E.g. lastButtonPos -75, space 10, height 30 and offset 20 put the close button at y
		// -135.
		exitTweener2 = HOTween.To(closeButton.transform,0.5f,new TweenParms()
			.Prop("localPosition",new Vector3(0,lastButtonPos-space-w.height-exitButtonOffset,0))
			.Ease(EaseType.EaseOutBack));
		
		
	}
	
	/// <summary>
	/// Each button shrinks over 0.3 s and is destroyed at 1.1 s. Clearing the list lets
	/// DisplayStock start again at slot 1.
	/// </summary>
	void HideButtons(){
		
		for(int i=0;i<buttons.Count(); i++){
			var q= buttons[i];
			var t2=HOTween.To(q.transform,0.3f,new TweenParms()
			.Prop("localScale",new Vector3(0,0,0))
			.Ease(EaseType.EaseInOutExpo));
			q.collider.enabled=false;
			Destroy(q, 1.1f);
		
		}
		
		buttons.Clear();
	}
	
	void ReleaseControls(){
		InputHandler.inGame=true;
	}
	
}
