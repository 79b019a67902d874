/*
 * Heals the player by 1 if below maxHp; at full health it refunds the mana Execute already spent.
 */
using UnityEngine;

class Healing : PlayerAbility
{

    protected override void Activate()
    {
        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        if (playerHealth.hp < playerHealth.maxHp)
        {
            playerHealth.Heal(1);
        }
        else
        {
            Refund();
        }
    }
}
