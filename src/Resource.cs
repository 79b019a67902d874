/*
 * Defines a collectable resource: which kind it is, with amount and cost values, and on Start
 * marks its item type as Resource.
 */
using UnityEngine;

public class Resource : Collectable
{
    public enum Type
    {
        Health,
        Mana,
        Coin,
        Key,
        Shells,
        Cannonballs,
        Bullets,
        Grenades,
        Energy,
        Fuel
    }
    // resource controller
    public Resource.Type resourceType;
    public int amount = 1;
    public int cost = 1;

    private void Start()
    {
        itemType = ItemType.Resource;
    }


    private void Update()
    {
    }
}
