/*
 * One-shot purchase button. The first Clicked call marks it purchased and raises whichever of its
 * three events have subscribers, each with the price.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour {

    public Texture2D heart;

    public Texture2D key;

    public UISprite currency;

    public UILabel costLabel;

    public UILabel title;

    [HideInInspector]
    public Weapon.WeaponUpgrade upgrade;

    [HideInInspector]
    public GameObject item;

    public int price;

    [HideInInspector]
    public bool purchased;

    [HideInInspector]
    public bool reset;

    public event ClickEvent<Weapon.WeaponUpgrade> OnClickedUpgrade;

    public event ClickEvent<GameObject> OnClickedItem;

    public event ClickEvent<GameObject> OnClickedReset;

    public void Clicked()
    {
        if (this.purchased)
        {
            return;
        }
        // purchased is set before any handler runs, and each event is cleared after firing, so
        // later clicks, even from inside a handler, do nothing. The reset event passes null as the
        // item.
        this.purchased = true;
        if (this.OnClickedUpgrade != null)
        {
            this.OnClickedUpgrade(this.upgrade, this.price);
            this.OnClickedUpgrade = null;
        }
        if (this.OnClickedItem != null)
        {
            this.OnClickedItem(this.item, this.price);
            this.OnClickedItem = null;
        }
        if (this.OnClickedReset != null)
        {
            this.OnClickedReset(null, this.price);
            this.OnClickedReset = null;
        }
    }

    public delegate void ClickEvent<T>(T item, int cost);
}
