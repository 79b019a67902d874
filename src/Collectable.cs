/*
 * Data for a pickup: its display name, item type and description text.
 */
using UnityEngine;
public class Collectable : MonoBehaviour {
	public enum ItemType {Gun, Upgrade, Skill, Resource}
	public string itemName = "???";
	[HideInInspector] public ItemType itemType;
	public string description = string.Empty;
}
