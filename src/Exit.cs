/*
 * On first Player contact, disables its collider and fires the player's exit event.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            collider.enabled = false;
            other.GetComponent<PlayerEventDispatcher>().TriggerOnExit();

        }
    }
}
