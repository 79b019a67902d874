/*
 * A central hub of player events. Other components subscribe to OnDeath, OnExit and OnDamage and
 * fire them through the Trigger methods, so senders and listeners don't need references to each
 * other.
 */
using UnityEngine;

[AddComponentMenu("Scripts/PlayerEventDispatcher")]
public class PlayerEventDispatcher : MonoBehaviour {
  public delegate void PlayerEvent();
  public delegate void PlayerEventDamage(Vector3 direction = new Vector3());

  public event PlayerEvent OnDeath;
  public event PlayerEvent OnExit;
  public event PlayerEventDamage OnDamage;

  public void TriggerOnDamage(Vector3 direction = new Vector3()) {
    // An event with no subscribers is null, so it is checked before it is invoked.
    if ( OnDamage != null ) {
      OnDamage(direction);
    }
  }

  public void TriggerOnDeath() {
    if ( OnDeath != null ) {
      OnDeath();
    }
  }

  public void TriggerOnExit() {
    if ( OnExit != null ) {
      OnExit();
    }
  }
}
