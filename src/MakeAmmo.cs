/*
 * Gives every weapon in the player's WeaponSwitching half of its maxAmmo and shows a popup saying
 * so.
 */
using UnityEngine;

class MakeAmmo : PlayerAbility
{

    protected override void Activate()
    {

        WeaponSwitching ws = player.GetComponent<WeaponSwitching>();

        foreach (Weapon w in ws.weapons)
        {

            w.AddAmmo(w.maxAmmo / 2);
            
        }

        hud.ShowPopup("+ ammo for all weapons", true);
    }



}
