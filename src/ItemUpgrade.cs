using UnityEngine;

/// <summary>
/// A pickup that gives the player one upgrade when walked into.
/// </summary>
public class ItemUpgrade : Collectable {
	public enum UpgradeTypes {
		MaxHp,
		MaxMana,
		ManaRegen,
		JumpHeight,
		Speed,
		AirJump,
		Compass,
		Jetpack,
		DarkCoin,
		DarkKey,
		Xray,
		ShootFaster,
		Lighter,
		Greedy,
		CoinsForHp,
		DamageDiceRoll,
		DeathSave,
		AlwaysLoot
	}

	public UpgradeTypes upgrade;

	/// <summary>
	/// What the player keeps of a picked-up upgrade once its world object is gone.
	/// </summary>
	[System.Serializable]
	public class StoredItem {
		public UpgradeTypes upgrade;
		public string itemName;
		public string description;

		public StoredItem(UpgradeTypes upgrade, string itemName, string description) {
			this.upgrade = upgrade;
			this.itemName = itemName;
			this.description = description;
		}
	}

	void Awake() {
		itemType = ItemType.Upgrade;
	}
}
