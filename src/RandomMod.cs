/*
 * Player ability that keeps one random weapon upgrade active. Each activation removes the upgrade
 * it granted before, then grants a random still-locked upgrade from an obtained weapon, refunding
 * when none is left.
 */
using UnityEngine;
using System.Linq;

class RandomMod : PlayerAbility {
	Weapon.WeaponUpgrade upgrade;
	WeaponSwitching _ws;
	
	protected override void Activate() {
		_ws = player.GetComponent<WeaponSwitching>();
		
		if (upgrade != null)
		{
			upgrade.Remove();
		}
		
		upgrade = _ws.weapons.Where(w => w.obtained)
			.SelectMany(w => w.GetComponent<Weapon>().upgrades)
			.Where(u => !u.unlocked)
			.Shuffle()
			.FirstOrDefault();
		if (upgrade != null)
		{
			upgrade.Aquire();
		}
		else
		{
			Refund();
		}
	}
}
