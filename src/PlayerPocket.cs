/*
 * Holds the player's coins and keys. Adding plays a pickup sound at a slightly randomised pitch
 * and shows a HUD popup. Spending checks the balance and then asks PlayerStats.GreedRoll whether
 * the cost is waived; it returns true either way. Memory flags record many coins collected and
 * coins spent.
 */
using System;
using UnityEngine;

public class PlayerPocket : MonoBehaviour {

  #region Fields

  public int coins = 0;
  public int keys = 0;

  public AudioClip coinPickup, keyPickup, coinSpend;
  
  private AudioSource audioSource;
  private HUD hud;
  private Memory memory;
  #endregion

  #region Unity methods
  void Start() {
    audioSource = (AudioSource)gameObject.AddComponent("AudioSource");
    audioSource.dopplerLevel = 0f;
    memory = GetComponent<Memory>();
    // The HUD lives in the scene, so it is looked up again in OnLevelWasLoaded after each level
    // change.
    hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
  }

  void OnLevelWasLoaded() {
    hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<HUD>();
  }

  public void addCoins(int amount) {
    // A pitch between 0.9 and 1.1 keeps repeated pickups from sounding the same.
    audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
    audioSource.PlayOneShot(coinPickup, AudioListener.volume);
    coins += amount;
    // Amounts above 1 show the count, as in "+ 5 coins"; 1 or less shows "+ coin".
    if ( amount > 1 ) {
      hud.ShowPopup("+ " + amount + " coins");
    } else {
      hud.ShowPopup("+ coin");
    }
    // The flag is raised once the balance passes 35 coins, so 36 or more.
    if ( coins > 35 ) {
      memory.manyCoinsCollected = true;
    }
  }

  public bool removeCoins(int amount) {
    if ( coins - amount >= 0 ) {

      var stats = GetComponent<PlayerStats>();
      // A successful Greedy roll makes the purchase free: the coins, the coinsSpent flag and the
      // spend sound are all left untouched, but the call still succeeds.
      if ( !(stats.GreedRoll()) ) {
        memory.coinsSpent = true;
        coins -= amount;
        audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        audioSource.PlayOneShot(coinSpend, AudioListener.volume);
      }
      return true;
    }
    return false;
  }
  
  public void addKeys(int amount) {
    audioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
    audioSource.PlayOneShot(keyPickup, AudioListener.volume);
    keys += amount;
    if ( amount > 1 ) {
      hud.ShowPopup("+ " + amount + " keys");
    } else {
      hud.ShowPopup("+ key");
    }
  }

  public bool useKeys(int amount) {
    // A cost of 0 always succeeds, since keys never drops below 0 here.
    if ( keys >= amount ) {
      var stats = GetComponent<PlayerStats>();
      if ( !(stats.GreedRoll()) ) {
        keys -= amount;
      }
      return true;
    }
    return false;
  }
  #endregion
}
