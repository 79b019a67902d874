/*
 * Tracks the player's acquired upgrades and applies their effects. Its properties forward to
 * PlayerHealth, PlayerMana and SimpleControls, so upgrade code changes those components through
 * one place. ApplyUpgradeItem stores the item's name and description and then calls ApplyUpgrade,
 * which records the type and changes the stats. haveUpgrade, removeUpgrade and GreedRoll let other
 * player components check or use up upgrades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerStats : MonoBehaviour {

  #region Fields

  public GameObject fireEffect;
  public AudioClip greedSound;
  /// <summary>
  /// May hold the same type more than once, since each pickup adds its type again.
  /// </summary>
  public List<ItemUpgrade.UpgradeTypes> aquiredUpgradeTypes;
  public List<ItemUpgrade.StoredItem> aquiredUpgrades;

  private PlayerMana _pm;
  private PlayerHealth _ph;
  
  public int maxHp {
    get { return _ph.maxHp; }
    set {
      // hp moves by the same amount as the maximum. With maxHp 10 and hp 6, setting 12 gives hp 8;
      // a lower maximum lowers hp too.
      int diff = value - _ph.maxHp;
      _ph.maxHp = value;
      _ph.hp += diff;
    }
  }

  public float maxMana {
    get { return _pm.maxMana; }
    set {
      if ( _pm.mana > _pm.maxMana ) {
        _pm.mana = _pm.maxMana;
      }
      _pm.maxMana = value;
    }
  }

  public float manaRegenSpeed {
    get { return _pm.regenSpeed; }
    set { _pm.regenSpeed = value; }
  }

  public int airJumpsAmount {
    get { return gameObject.GetComponent<SimpleControls>().airJumps; }
    set { gameObject.GetComponent<SimpleControls>().airJumps = value; }
  }

  public float jumpHeight {
    get { return gameObject.GetComponent<SimpleControls>().jumpHeight ; }
    set { gameObject.GetComponent<SimpleControls>().jumpHeight = value;  }
  }
  public float jumpSpeed {
    get { return gameObject.GetComponent<SimpleControls>().jumpSpeed ; }
    set { gameObject.GetComponent<SimpleControls>().jumpSpeed = value; }
  }

  /// <summary>
  /// Multiplied by 0.66 for each ShootFaster upgrade.
  /// </summary>
  public float weaponCooldownModifier = 1;
  public int damageModifier = 1;
  public float movingSpeedModifier {
    get { return gameObject.GetComponent<SimpleControls>().speedModifier; }
    set { gameObject.GetComponent<SimpleControls>().speedModifier = value; }
  }
  #endregion

  #region Unity Methods
  void Awake() {
    // The lists are created in Awake so they exist before other components' Start methods call
    // haveUpgrade.
    aquiredUpgradeTypes = new List<ItemUpgrade.UpgradeTypes>();
    aquiredUpgrades = new List<ItemUpgrade.StoredItem>();
    _pm = gameObject.GetComponent<PlayerMana>();
    _ph = gameObject.GetComponent<PlayerHealth>();
  }

  #endregion

  #region Public Methods
  public bool haveUpgrade(ItemUpgrade.UpgradeTypes itemType) {
    return aquiredUpgradeTypes.Contains(itemType);
  }

  public void removeUpgrade(ItemUpgrade.UpgradeTypes itemType) {
    // Takes the first stored item of that type. List.Remove below also removes just one entry of
    // the type, so a stacked upgrade loses one copy.
    var item = aquiredUpgrades.Select(i => i).Where(i => i.upgrade == itemType).First();
    Debug.Log("item to remove" + itemType);
    if ( item != null ) {
      aquiredUpgrades.Remove(item);
    }
    aquiredUpgradeTypes.Remove(itemType);
      
  }

  public bool GreedRoll(float chance = 0.25f) {
    // Succeeds only with the Greedy upgrade, with a default chance of 0.25, and plays greedSound
    // when it does. Callers use a success to waive a cost.
    if ( haveUpgrade(ItemUpgrade.UpgradeTypes.Greedy) && (UnityEngine.Random.Range(0.0f, 1.0f) < chance) ) {
      audio.PlayOneShot(greedSound, AudioListener.volume);
      return true;
    }
    return false;
  }

  public void ApplyUpgrade(ItemUpgrade.UpgradeTypes type) {
    // The type is recorded before its effect is applied, so a repeat pickup adds a second entry
    // and applies the effect again.
    aquiredUpgradeTypes.Add(type);

    switch ( type ) {
      case ItemUpgrade.UpgradeTypes.MaxHp:
        int n = UnityEngine.Random.Range(1, 2);
        maxHp += n;
        break;
      case ItemUpgrade.UpgradeTypes.MaxMana:
        int t = UnityEngine.Random.Range(1, 2);
        maxMana += t;
        break;
      case ItemUpgrade.UpgradeTypes.ManaRegen:
        manaRegenSpeed += 0.01f;
        break;
      case ItemUpgrade.UpgradeTypes.JumpHeight:
        jumpHeight += 7.0f;
        jumpSpeed += 5.0f;
        break;
      case ItemUpgrade.UpgradeTypes.Speed:
        // Speed multiplies, so it stacks: two pickups make 1.4 × 1.4 = 1.96 times the base.
        GetComponent<SimpleControls>().jumpSpeed *= 1.4f;
        GetComponent<SimpleControls>().WalkSpeed *= 1.4f;
        GetComponent<SimpleControls>().StrafeSpeed *= 1.4f;
        break;
      case ItemUpgrade.UpgradeTypes.AirJump :
        airJumpsAmount++;
        jumpSpeed += 2.0f;
        jumpHeight += 2.0f; 
        break;
      case ItemUpgrade.UpgradeTypes.Compass: {
        var map = GameObject.FindGameObjectWithTag("Map");
        if ( map ) {
          map.GetComponent<Map>().Reveal();
          map.GetComponent<Map>().revealMarkings();
        }
      }
        break;
      case ItemUpgrade.UpgradeTypes.Jetpack: {
        gameObject.GetComponent<SimpleControls>().jetPack = true;
      }
        break;
      case ItemUpgrade.UpgradeTypes.DarkCoin:
        gameObject.GetComponent<PlayerPocket>().addCoins(12);
        break;
      case ItemUpgrade.UpgradeTypes.DarkKey:
        gameObject.GetComponent<PlayerPocket>().addKeys(5);
        break;
      case ItemUpgrade.UpgradeTypes.Xray:
        // Uses the room current at pickup time only.
        GameManager.Instance.currentRoom.EggsXray();
        break;
      case ItemUpgrade.UpgradeTypes.ShootFaster:
        // Stacks by multiplying: two pickups give 0.66 × 0.66 ≈ 0.436.
        weaponCooldownModifier *= 0.66f;
        break;
      case ItemUpgrade.UpgradeTypes.Lighter: {
        // Each Lighter pickup adds another PlayerFireballPulsing component with these settings.
        var pulsing = gameObject.AddComponent<PlayerFireballPulsing>();
          pulsing.fire = this.fireEffect;
        pulsing.damage = 2.0f;
        pulsing.radius = 10;
        pulsing.duration = 4.0f;
        pulsing.timeToLive = 0.0f;
      }
        break;
    }
  }

  public void ApplyUpgradeItem(ItemUpgrade item) {
    var _item = new ItemUpgrade.StoredItem(item.upgrade, item.itemName, item.description);
    aquiredUpgrades.Add(_item);
    ApplyUpgrade(item.upgrade);
  }

  /// <summary>
  /// Returns obtained weapons that have limited ammo, leaving out infinite-ammo ones.
  /// </summary>
  public List<Weapon> FoundWeapons() {
    var weaponSwitcher = GetComponent<WeaponSwitching>();
    var foundWeapons = from w in weaponSwitcher.weapons
                       where w.obtained && !w.infiniteAmmo
                       select w;
    return foundWeapons.ToList();
  }

  #endregion
}
