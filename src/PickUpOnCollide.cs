/*
 * Handles the player's pickups and chest opening. Each frame, Update casts a ray from the screen
 * centre, and when it hits a chest while Use is pressed it spends keys to open it. OnTriggerEnter
 * sorts touched objects by tag. Resource objects go by type to health, mana, the pocket or a
 * weapon's ammo, and ItemUpgrade objects go to PlayerStats. A taken object gets a PickUpAndRemove
 * component and sets memory.itemPickedUp; an object that can't be used, such as health at full hp,
 * stays where it is. Sibling components are cached in OnEnable, and the HUD reference is looked up
 * again after every level load.
 */
using System;
using UnityEngine;

public class PickUpOnCollide : MonoBehaviour {

  #region Fields

  public Weapon shotgun, machineGun, rocketLauncher, grenadeLauncher;

  public AudioClip weaponSound, ammoSound;
  private AudioSource audioSource;

  public bool switchToNewWeapon = true;

  private PlayerStats playerStats;
  private PlayerHealth ph;
  private PlayerMana pm;
  private PlayerPocket pocket;

  public AudioClip itemSound;

  private HUD hud;

  private WeaponSwitching ws;
  /// <summary>
  /// The object most recently handled by OnTriggerEnter, so the same object is not picked up twice
  /// while the player stays inside it.
  /// </summary>
  private GameObject lastInteracted;

  private Memory memory;
  #endregion

  #region Unity Methods

  void OnEnable () {
    // The guard stops a second AudioSource from being added each time the component is disabled
    // and enabled again.
    if ( !audioSource ) {
      audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.dopplerLevel = 0f;
      audioSource.volume = 0.4f;
    }
    playerStats = gameObject.GetComponent<PlayerStats>();
    ph = gameObject.GetComponent<PlayerHealth>();
    pm = gameObject.GetComponent<PlayerMana>();
    pocket = gameObject.GetComponent<PlayerPocket>();
    // The HUD is found by tag in the scene, not on the player, so it has to be found again
    // whenever a level loads.
    hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
    ws = GetComponent<WeaponSwitching>();
    memory = GetComponent<Memory>();
  }

  void OnLevelWasLoaded() {
    hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
  }

  void Update() {
    var ray = Camera.main.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
    RaycastHit hit;
    // The mask selects only layer 9, and the ray reaches at most 5 units, so only nearby objects
    // on that layer count.
    int layerMask = 1 << 9;

    if ( Physics.Raycast(ray, out hit, 5, layerMask) ) {
      if ( hit.collider.CompareTag("Chest") ) {
        Chest chest = hit.collider.GetComponent<Chest>();
        // The && chain stops at the first false test, so pocket.useKeys runs last. Keys are only
        // spent when a chest is there, Use was pressed that frame and the chest is still closed.
        if ( chest && InputHandler.GetButtonDownInGame("Use") && !chest.opened && pocket.useKeys(chest.keysNeeded) ) {
          chest.Open();
        }
      }  
    }

  }

  void OnTriggerExit(Collider other) {
    // Leaving any trigger clears the guard, so the next object entered counts as new.
    lastInteracted = null;
  }

  void OnTriggerEnter(Collider other) {
    if ( lastInteracted != other.gameObject ) {
      
      lastInteracted = other.gameObject;
      if ( other.CompareTag("Resource") ) {
        Resource resource = other.gameObject.GetComponent<Resource>();
        if ( resource ) {
          switch ( resource.resourceType ) {
            case Resource.Type.Health: {
              // Health is taken only below maxHp; at full hp the object is left in place. The "+
              // health" popup comes from Heal itself.
              if ( ph.hp < ph.maxHp ) {
                ph.Heal(resource.amount);
                memory.itemPickedUp = true;
                other.gameObject.AddComponent<PickUpAndRemove>();
              }
            }
              break;
            case Resource.Type.Mana: {
              if ( pm.mana < pm.maxMana ) {
                hud.ShowPopup("+ mana");
                pm.AddMana(resource.amount);  
                memory.itemPickedUp = true;
                other.gameObject.AddComponent<PickUpAndRemove>();
              }
            }
              break;
            // Coins and keys are always taken, with no upper limit.
            case Resource.Type.Coin: {
              memory.itemPickedUp = true;
              GetComponent<PlayerPocket>().addCoins(resource.amount);
              other.gameObject.AddComponent<PickUpAndRemove>();
            }
              break;
            case Resource.Type.Key: {
              memory.itemPickedUp = true;
              GetComponent<PlayerPocket>().addKeys(resource.amount);
              other.gameObject.AddComponent<PickUpAndRemove>();
            }
              break;
            // Every ammo type goes through AddAmmo, which takes the object only when that weapon
            // is below maxAmmo.
            case Resource.Type.Shells: {
              AddAmmo(ws.shotgun, resource.amount, other.gameObject);
            }
              break; 
            case Resource.Type.Bullets: {
              AddAmmo(ws.SMG, resource.amount, other.gameObject);
            }
              break;
            case Resource.Type.Cannonballs: {
              AddAmmo(ws.cannon, resource.amount, other.gameObject);
            }
              break;
            case Resource.Type.Grenades: {
              AddAmmo(ws.grenadeLauncher, resource.amount, other.gameObject);
            }
              break;
            case Resource.Type.Fuel: {
              AddAmmo(ws.flameThrower, resource.amount, other.gameObject);
            }
              break;
            case Resource.Type.Energy: {
              AddAmmo(ws.laser, resource.amount, other.gameObject);
            }
              break;
          }
        }
        return;
      } else if ( other.CompareTag("ItemUpgrade") ) {
        // The flag is set before the component is checked, so an ItemUpgrade-tagged object with no
        // ItemUpgrade component still counts as picked up.
        memory.itemPickedUp = true;
        ItemUpgrade item = other.gameObject.GetComponent<ItemUpgrade>();
        if ( item ) {
          playerStats.ApplyUpgradeItem(item);
          other.gameObject.AddComponent<PickUpAndRemove>();
          audioSource.PlayOneShot(itemSound, AudioListener.volume);
          hud.ShowPopup(item.itemName + " - " + item.description, true);
        }
        return;
      }
    }
  }

  /// <summary>
  /// Takes the pickup only when the weapon is below maxAmmo; otherwise a "&lt;weaponName&gt;: ammo
  /// full" popup is shown and the object stays. The prefab may be null, in which case only the ammo
  /// is added.
  /// </summary>
  private void AddAmmo(Weapon weapon, int ammoCount, GameObject prefab = null) {
    if ( weapon.totalAmmo < weapon.maxAmmo ) { 
      memory.itemPickedUp = true;
      if ( prefab ) {
        prefab.AddComponent<PickUpAndRemove>();
      }
      weapon.AddAmmo(ammoCount);
    } else {
      hud.ShowPopup(weapon.weaponName + ": ammo full");
    }
  }

  /// <summary>
  /// A weapon not owned yet is obtained, and equipped if switchToNewWeapon is set. An owned weapon
  /// instead turns into a refill of maxAmmo through AddAmmo, so it is taken only if that weapon is
  /// below full ammo.
  /// </summary>
  public void PickUpWeapon(Weapon weapon, GameObject prefab) {
    if ( !weapon.obtained ) {
      if ( prefab ) {
        prefab.AddComponent<PickUpAndRemove>();
      }

      hud.ShowPopup(weapon.weaponName.ToString());
      ws.ObtainWeapon(weapon);
      if ( switchToNewWeapon ) {
        ws.SwitchTo(weapon);  
      }
     
      audioSource.PlayOneShot(weaponSound, AudioListener.volume);
    } else {
      AddAmmo(weapon, weapon.maxAmmo, prefab);
    }
  }
  
  #endregion
}
