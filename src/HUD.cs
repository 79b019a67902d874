using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game overlay, drawn as plain text: the player's health, mana, coins, keys and ammo,
/// popups and crowns for a few seconds, and the side a hit came from.
/// </summary>
public class HUD : MonoBehaviour {
	public float scale = 0.25f;

	class Popup {
		public string text;
		public float until;
	}

	List<Popup> popups = new List<Popup>();
	string damageSide;
	float damageUntil;

	/// <summary>
	/// Important popups stay twice as long, four seconds of real time.
	/// </summary>
	public void ShowPopup(string text, bool important = false) {
		popups.Add(new Popup { text = text, until = Time.realtimeSinceStartup + (important ? 4f : 2f) });
	}

	public void ShowCrown(string crown) {
		ShowPopup("Crown: " + crown, true);
	}

	/// <summary>
	/// Names the side of the view the hit came from, for one second.
	/// </summary>
	public void OnDamage(Vector3 source) {
		Transform view = Camera.main.transform;
		Vector3 local = view.InverseTransformDirection(source - view.position);
		if (Mathf.Abs(local.x) > Mathf.Abs(local.z)) {
			damageSide = local.x > 0 ? "right" : "left";
		} else {
			damageSide = local.z > 0 ? "front" : "behind";
		}
		damageUntil = Time.realtimeSinceStartup + 1f;
	}

	void OnGUI() {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player) {
			PlayerHealth health = player.GetComponent<PlayerHealth>();
			PlayerMana mana = player.GetComponent<PlayerMana>();
			PlayerPocket pocket = player.GetComponent<PlayerPocket>();
			string status = "HP " + health.hp + "/" + health.maxHp + "  Mana " + Mathf.Floor(mana.mana) + "/" + mana.maxMana
				+ "  Coins " + pocket.coins + "  Keys " + pocket.keys;
			Weapon weapon = player.GetComponent<WeaponSwitching>().currentWeapon;
			if (weapon) {
				status += "  " + weapon.weaponName + (weapon.infiniteAmmo ? string.Empty : weapon.isReloadable ? " " + weapon.ammoInMag + "/" + weapon.ammo : " " + weapon.ammo);
			}
			GUI.Label(new Rect(10, Screen.height - 40, 600, 30), status);
		}
		popups.RemoveAll(p => p.until < Time.realtimeSinceStartup);
		for (int i = 0; i < popups.Count; i++) {
			GUI.Label(new Rect(Screen.width / 2 - 200, Screen.height / 3 + i * 30, 400, 30), popups[i].text);
		}
		if (damageUntil > Time.realtimeSinceStartup) {
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 + 40, 200, 30), "Hit from " + damageSide);
		}
	}
}
