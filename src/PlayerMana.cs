/*
 * Holds the player's mana. Awake subscribes to SimpleControls, so mana comes back while walking,
 * scaled by frame time and a temporary boost modifier, and by a small fixed amount on each jump.
 * AddMana caps at maxMana and plays a refill sound once per drain. SpendMana deducts mana unless a
 * Greedy roll waives the cost.
 */
using UnityEngine;
using System.Collections;

public class PlayerMana : MonoBehaviour {

    #region Fields

  public float mana = 20.0f;

  public float maxMana = 20.0f;

  public float regenSpeed = 0.1f;
  /// <summary>
  /// Fraction of a point built up by RegenerateManaByOne before a whole point is added.
  /// </summary>
  public float regeneratingMana = 0;

  public AudioClip clip;
  private AudioSource audioSource;
  /// <summary>
  /// Upper limit for RegenerateManaByOne, which adds nothing once mana reaches this value.
  /// </summary>
  public float regenTo = 1;
  /// <summary>
  /// False after mana is spent and true again once AddMana reaches the cap, so the refill sound
  /// plays once per drain.
  /// </summary>
  private bool refilled = true;

  public float manaRegenTempBoost = 2;
  /// <summary>
  /// Factor on walking regeneration. BoostManaRegen sets it for a while and then puts it back to 1.
  /// </summary>
  private float manaRegenModifier = 1;

  #endregion

    #region Unity Methods

  void Update () {
  }

  void RegenerateManaByOne() {
    if ( mana < regenTo ) {
      regeneratingMana += regenSpeed  * Time.deltaTime;
      if ( regeneratingMana >= 1 ) {
        AddMana(1, false);
        regeneratingMana = 0;
      }
    }
  }

  void RegenerateMana() {
    if ( mana < maxMana ) {
      // Called for each Walk event. With regenSpeed 0.1, modifier 2 and a 0.02 s frame, 0.004 mana
      // is added.
      AddMana(regenSpeed * Time.deltaTime * manaRegenModifier, false);
    }
  }

  public void BoostManaRegen(float t, float modifier) {
    StartCoroutine(BoostCourotine(t, modifier));
  }

  IEnumerator BoostCourotine(float t, float modifier) {
    manaRegenModifier = modifier;
    yield return new WaitForSeconds(t);
    manaRegenModifier = 1.0f;
  }

  void Awake() {
    audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.dopplerLevel = 0f;
    audioSource.volume = 0.5f;
    var controls = GetComponent<SimpleControls>();
    controls.Walk += OnWalk;
    controls.OnJump += OnJump;
  }

  void OnWalk(Vector3 direction) {
    RegenerateMana();
  }

  void OnJump() {
    // Each jump adds half of regenSpeed, for example 0.05 when regenSpeed is 0.1.
    AddMana(regenSpeed  * 0.5f, false);
  }

  public void AddMana(float amount, bool quiet = false) {
    // Any amount that would reach or pass maxMana sets mana to exactly maxMana.
    if ( mana + amount < maxMana ) {
      mana += amount;
    } else {
      if ( !refilled) {
        audioSource.PlayOneShot(clip, AudioListener.volume);
        refilled = true;
      }
      
      mana = maxMana;
    }
  }

  public bool SpendMana(float amount) {
    // Fails with no change when mana is too low, for example 3 mana against a cost of 5. When a
    // Greedy roll succeeds, the call still returns true but nothing is deducted and refilled is
    // left as it is.
    if ( mana - amount >= 0 ) {
      var stats = gameObject.GetComponent<PlayerStats>();
      if ( !(stats.GreedRoll()) ) {
        mana -= amount;
        refilled = false;
      }
      return true;
    }

    return false;
  }

  #endregion
}
