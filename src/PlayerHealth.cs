/*
 * Holds the player's hit points. Damage applies hits with a short invulnerability window, shield
 * and god-mode checks, sound, HUD and camera-shake feedback, and upgrade effects. Reaching 0 hp
 * either uses up a DeathSave upgrade or fires OnDeath through the PlayerEventDispatcher. Heal is
 * used both by pickups and by the DeathSave path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHealth : MonoBehaviour {

  #region Fields
  public AudioClip healClip, damageClip;
  private AudioSource audioSource;
  public int hp = 10;
  public int maxHp = 10;

  /// <summary>
  /// While set, Damage never brings hp below 1, so the player can't die.
  /// </summary>
  public bool godMode = true;

  public float invulnerabilityTime = 1.0f;
  private float hitTime = 0;

  private bool alive = true;
  private bool shield = false;

  private Memory memory;
  #endregion

  #region Unity Methods

  private GameManager logic;

  private Vector3 originalCameraPosition;
  public float shakeTime, shakeAmount;

  void Start() {
    logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    originalCameraPosition = Camera.main.transform.localPosition;
    memory = GetComponent<Memory>();
    // Sets the last hit exactly one invulnerability period in the past, so invulnerable is false
    // from the start.
    hitTime = Time.timeSinceLevelLoad - invulnerabilityTime;
    audioSource = (AudioSource)gameObject.AddComponent("AudioSource");
    audioSource.dopplerLevel = 0f;
  }

  void OnLevelWasLoaded() {
    // timeSinceLevelLoad restarts at 0 on a new level, so the last hit is moved to
    // -invulnerabilityTime to keep the player hittable at once.
    hitTime = -(invulnerabilityTime);
    logic = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
  }

  public void SetShield(bool shielded, float delay = 0) {
    StartCoroutine(ChangeShieldStatus(shielded, delay));
  }

  /// <summary>
  /// Waits delay seconds before applying the new shield state, so a shield can be switched on or
  /// off later.
  /// </summary>
  IEnumerator ChangeShieldStatus(bool shielded, float delay) {
    yield return new WaitForSeconds(delay);
    shield = shielded;
  }

  

  public void Damage(int damage, Vector3 position = new Vector3()) {
    // These memory flags are set on every call, even when the hit is then blocked by
    // invulnerability, the shield or hp already at 0.
    memory.damageTaken = true;
    memory.noDamage = false;
    if ( !invulnerable && !shield && hp > 0 ){
      // Starts the invulnerability window. With invulnerabilityTime 1 and a hit at 10.0 s, further
      // hits are ignored until 11.0 s.
      hitTime = Time.timeSinceLevelLoad;
      
      var direction = position - transform.position;

      PlayerStats stats = GetComponent<PlayerStats>();
      audioSource.PlayOneShot(damageClip, AudioListener.volume);
      GameManager.Instance.hud.OnDamage(position);
      Camera.main.gameObject.GetComponent<CameraShake>().Shake(shakeTime, shakeAmount);
      hp -= damage;

      if ( stats.haveUpgrade(ItemUpgrade.UpgradeTypes.CoinsForHp) ) {
        PlayerPocket p = GetComponent<PlayerPocket>();
        // With integer arguments the upper bound is excluded, so 3 or 4 coins are added.
        int n = UnityEngine.Random.Range(3, 5);
        p.addCoins(n);
      }

      if ( stats.haveUpgrade(ItemUpgrade.UpgradeTypes.DamageDiceRoll) ) {
        logic.RollForSmallReward(transform.position + transform.forward * 4, true, true);
      }

      // In god mode any hp of 1 or less is set back to 1, and the death branch below is skipped.
      if ( godMode && hp <= 1 ) {
        hp = 1;
      } else if ( hp <= 0 && alive ) {

        // DeathSave is used up. It hits every enemy within 150 units for 99 damage, with a cyan
        // lightning effect from the player to each one that is destroyed after 1 s, and then
        // restores full health.
        if ( stats.haveUpgrade(ItemUpgrade.UpgradeTypes.DeathSave) ) {
          stats.removeUpgrade(ItemUpgrade.UpgradeTypes.DeathSave);
          var enemiesNear = Helpers.EnemiesInRange(transform.position, 150, false);
          foreach ( EnemyHealth enemy in enemiesNear) {
            enemy.Damage(99, new Vector3());
            GameObject effect = new GameObject();
            effect.AddComponent<LightningEffect>();
            var concEffect = effect.GetComponent<LightningEffect>();
            concEffect.startWidth = 0.2f;
            concEffect.endWidth = 0.1f;
            concEffect.c1 = Color.cyan;
            concEffect.c2 = Color.cyan;
            concEffect.CreateEffect(transform.position, enemy.GetCenter(), 0.8f);
            Destroy(effect, 1.0f);
          }
          // hp can be negative here: at hp -2 and maxHp 10, Heal(12) gives 10.
          Heal(maxHp - hp);
          RenderSettings.fogDensity = 0.05f;
        } else {
          hp = 0;
          alive = false;
          GetComponent<PlayerEventDispatcher>().TriggerOnDeath();
        }
      }
    }
  }

  public void Heal(int amount) {
    // Sound and popup play only when the player was below max, but the amount is added and capped
    // at maxHp either way.
    if ( hp < maxHp ) {
      audioSource.PlayOneShot(healClip, AudioListener.volume);
      GameManager.Instance.hud.ShowPopup("+ health");
    }
    hp += amount;
    if ( hp > maxHp ) {
      hp = maxHp;
    }
  }

  public bool invulnerable {
    // True while less than invulnerabilityTime seconds of level time have passed since the last
    // damaging hit.
    get { return (hitTime + invulnerabilityTime > Time.timeSinceLevelLoad); }
    set { }
  }

  public bool isShealded {
    get { return shield; }
  }
  #endregion
  
}
