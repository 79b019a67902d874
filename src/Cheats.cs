/*
 * Developer cheats, in two forms. Inspector switches apply once at Start: more mana,
 * invincibility, or every weapon. Typed codes are matched against the CharBuffer in frames where a
 * key is held, and the cheat-mode code must be seen before the other codes act. Three codes open a
 * scrollable OnGUI menu of upgrades, reward items or guns; opening one disables in-game input and
 * frees the cursor, and its hide button restores both. Key 6 restores the previous buffer and key
 * 7 toggles a stats overlay.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Cheats : MonoBehaviour {

	public string mapReveal = "birdsbirds";
	public bool superMana;

	public string godMode="sunday";
	public string allWeapons="silverbullets";
	public bool weapons;
	public string rich="manniethemoocher";
	public string gimme="present";
	public string nextlevel="skipit";
	public string giveResource="pin";
	public string secret="hand";
	public string showUpgrades="bones";
	public string showItems="fish";
	public string showGuns="mind";
	public string randomEye="monocle";
	public string cheatModeCheatCode="needstesting";

	public bool immortal;
	private GameManager logic;
	private Vector2 _scrollPosition = new Vector2();
	private CharBuffer buffer;
	public bool cheatMode;
	private bool upgradesMenu;
	private bool itemsMenu;
	private bool gunsMenu;
	public GUISkin guiSkin;
	List<Weapon.WeaponUpgrade> upgrades;
	List<GameObject> guns;
	private WeaponSwitching _ws;
	public float time;
	public float amount;
	List<GameObject> items;
	private bool showCrowns;
	private HUD hud;

	void Start () {
		logic=GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		hud=logic.hud;
		// The menus use their own lists, which are built from the GameManager's reward and weapon
		// lists at Start.
		items=new List<GameObject>(logic.rewardItems);
		guns=new List<GameObject>(logic.weaponItems);
		_ws=GetComponent<WeaponSwitching>();
		buffer=GetComponent<CharBuffer>();

		// These mana values are applied once, here, and are not reapplied on later level loads.
		if(superMana)
		{
			GetComponent<PlayerMana>().regenSpeed=1f;
			GetComponent<PlayerMana>().regenTo=5f;
			GetComponent<PlayerMana>().mana=5f;
			GetComponent<PlayerMana>().maxMana=5f;
		}
		if(immortal)
			GetComponent<PlayerHealth>().godMode=true;	

		if(weapons)
		{
			var ws=GetComponent<WeaponSwitching>();
			// Marks every weapon in the switcher's list as obtained.
			foreach(var weap in ws.weapons)
			{
				ws.ObtainWeapon(weap);
			}
		}
	}

	void OnLevelWasLoaded(int level)
	{
		// Only the GameManager reference is refreshed after a load; hud, items and guns keep what
		// Start fetched.
		logic=GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
	}

	void OnGUI()
	{
		if(showCrowns)
		{
			GUILayout.BeginArea(new Rect(0, 0, 600, 100));
			// The time line adds levelStartTime to the seconds since load, subtracts bonusTime,
			// then divides by 1000.
			GUILayout.Label(" diff: "+GetComponent<Memory>().difficulty+
			                "\n no mises: "+GetComponent<Memory>().noMisses+
			                "\n quick: "+GetComponent<Memory>().quick+
			                "\n no damage: "+GetComponent<Memory>().noDamage+
			                "\n crits: "+GetComponent<Memory>().critsOnly+
			                "\n time: "+(logic.levelStartTime + Time.timeSinceLevelLoad - logic.bonusTime)/1000f);
			GUILayout.EndArea();
		}

		// At most one menu draws per frame: upgrades take priority over items, and items over
		// guns.
		if(upgradesMenu)
		{
			// A lower depth draws in front of other GUI, so the menu sits over the HUD.
			GUI.depth=-4;
			GUI.skin=guiSkin;
			GUILayout.BeginArea(new Rect(Screen.width/2-300, 50, 600, Screen.height-100));
			_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
			GUILayout.BeginVertical();
			
			foreach(var upgr in upgrades)
			{
				// Unlocked upgrades are hidden. The list is the current weapon's list, captured
				// when the menu was opened.
				if(upgr.unlocked)continue;
				var actionText=upgr.weapon.weaponName+": "+upgr.upgradeName;
				actionText+=" ("+upgr.cost+")";
				if(GUILayout.Button(actionText))
				{
					upgr.Aquire();
				}
				GUILayout.Space(5);
			}
			
			// Hiding gives input back to the game and locks the cursor again.
			if(GUILayout.Button("hide"))
			{
				upgradesMenu = false;
				InputHandler.inGame=true;
				Screen.lockCursor = true;	
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}else if(itemsMenu)
		{
			GUI.depth=-4;
			GUI.skin=guiSkin;
			GUILayout.BeginArea(new Rect(Screen.width/2-300, 50, 600, Screen.height-100));
			_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
			GUILayout.BeginVertical();
			
			foreach(var it in items)
			{
				var itemName=it.name;
				if(GUILayout.Button(itemName))
				{
					// Spawns the chosen prefab two units in front of the player.
					Instantiate(it,transform.position + transform.forward*2f, Quaternion.identity);
				}
				GUILayout.Space(5);
			}
			
			if(GUILayout.Button("hide"))
			{
				itemsMenu = false;
				InputHandler.inGame=true;
				Screen.lockCursor = true;	
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
			
		}else if(gunsMenu)
		{
			GUI.depth=-4;
			GUI.skin=guiSkin;
			GUILayout.BeginArea(new Rect(Screen.width/2-300, 50, 600, Screen.height-100));
			_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
			GUILayout.BeginVertical();
			
			foreach(var go in guns)
			{
				var itemName=go.name;
				if(GUILayout.Button(itemName))
				{
					Instantiate(go,transform.position + transform.forward*2f, Quaternion.identity);
				}
				GUILayout.Space(5);
			}
			
			if(GUILayout.Button("hide"))
			{
				gunsMenu = false;
				InputHandler.inGame=true;
				Screen.lockCursor = true;	
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
	}

	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown("6"))
		{
			// Replaces the typed characters with the buffer's previous contents.
			buffer.buffer=buffer.prevBuffer;
		}
		if(Input.GetKeyDown("7"))
		{
			showCrowns=!showCrowns;
		}
		// Codes are only checked in frames where some key is held.
		if(Input.anyKey)
		{
			// Checked before the other codes, so cheat mode and another code matched in the same
			// frame both take effect.
			if(buffer.Contains(cheatModeCheatCode))
			{
				cheatMode=true;
				hud.ShowPopup("Cheat mode",true);
			}


			if(cheatMode)
			{
				if(buffer.Contains(gimme))
				{
					// Reward drops appear five units in front of the player.
					logic.RollForBigReward(transform.position+transform.forward*5,true,true,0);
				}
				
				if(buffer.Contains(showItems))
				{
					InputHandler.inGame=false;
					Screen.lockCursor = false;
					itemsMenu=true;
				}
				if(buffer.Contains(showUpgrades))
				{
					InputHandler.inGame=false;
					Screen.lockCursor = false;
					// Takes the held weapon's upgrades now; switching weapons while the menu is
					// open does not change the list.
					upgrades=_ws.currentWeapon.upgrades;
					upgradesMenu=true;
					
				}
				
				if(buffer.Contains(showGuns))
				{
					InputHandler.inGame=false;
					Screen.lockCursor = false;
					gunsMenu=true;
					
				}
				
				if(buffer.Contains(giveResource))
				{
					logic.RollForSmallReward(transform.position+transform.forward*5,true,true,0f);
				}
				
				if(buffer.Contains(nextlevel))
				{
					logic.ExitFound();
				}
				
				if(buffer.Contains(randomEye))
				{
					hud.ShowPopup("random eye cheat",true);

					GetComponent<AbilitiesSlots>().RandomAbility();
				}
				
				if(buffer.Contains(secret))
				{
					logic.ButtonFound();
				}
				
				if(buffer.Contains(rich))
				{
					hud.ShowPopup("pocket cheat",true);
					// Each match adds 42 coins and 6 keys.
					GetComponent<PlayerPocket>().coins+=42;
					GetComponent<PlayerPocket>().keys+=6;
				}
				if(buffer.Contains(godMode))
				{
					hud.ShowPopup("invincible cheat",true);
					GetComponent<PlayerHealth>().godMode=true;
				}
				if(buffer.Contains(mapReveal))
				{
					hud.ShowPopup("reveal map cheat",true);
					var mapGO = GameObject.FindGameObjectWithTag("Map");
					// In a scene with no Map-tagged object, only the popup appears.
					if(mapGO!=null)
					{
						mapGO.GetComponent<Map>().Reveal();
					}
				}
			}


		}
	}
}
