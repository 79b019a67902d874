/*
 * Holds preset run setups and the selected one. CustomRun bundles starting coins, HP, an eye,
 * items and weapons, with flags to randomise the gun and the eye.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunSettings : MonoBehaviour {

	public CustomRun selectedRun;
	public List<CustomRun> runs = new List<CustomRun>();

	// Use this for initialization
	void Start () {
	
	}

}

[System.Serializable]
public class CustomRun
{

	public int coins;
	public int hp;
	public string eye;
	public List<ItemUpgrade> upgradeItems = new List<ItemUpgrade>();
	public List<ItemWeapon> weapons = new List<ItemWeapon>();
	public bool randomGun;
    public bool randomEye;
}
