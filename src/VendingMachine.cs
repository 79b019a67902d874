using UnityEngine;
using System.Collections.Generic;

public class VendingMachine : MonoBehaviour {
    public enum MachineType {
        Items,
        Upgrades,
        RandomUpgrade
    }

    public Transform spawn;
    [HideInInspector]
    public List<Weapon.WeaponUpgrade> upgrades;
    [HideInInspector]
    public List<GameObject> items;
    [HideInInspector]
    public List<GameObject> resources;
    [HideInInspector]
    public Weapon.WeaponUpgrade secretUpgrade;
    [HideInInspector]
    public bool visited = false;
    [HideInInspector]
    public bool isOpen = true;

    public int min = 2;
    public int max = 6;

    //These variables are here because there is no point in generating them each time the player enters the display level and moves the cart
    public int itemsInStock;
    public int upgradesSeriesAvailable = 1;
    
    public MachineType myType = MachineType.Upgrades;
    public bool canReset = false;
    public bool wasReset = false;

    public bool randomUpgrade = false;

	// Use this for initialization
	void Start () {
        // Integer Range excludes the upper bound: 1 or 2 series, and stock from min to max minus 1
        // (2 to 5 by default).
        upgradesSeriesAvailable = Random.Range(1, 3);
        itemsInStock = Random.Range(min, max);
	}

    /// <summary>
    /// Only closes the machine; stock and upgrades are kept.
    /// </summary>
    public void Disable() {
        isOpen = false;
    }
}
