// The player of every floor, as the floors' scene files hold it: the character, its cameras, its
// guns and eyes, and the scripts that the game keeps on it from floor to floor.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Layer 10 is the layer the collision setup in Register revolves around: projectiles and
    /// debris skip it, and it is the only layer that trigger volumes meet. Host.Where also leaves
    /// it out of its crosshair raycast.
    /// </summary>
    public const int PlayerLayer = 10;

    /// <summary>
    /// Builds the player in dependency order: first the body and its cameras, then the components
    /// that refer to those cameras. The abilities slots come before the eyes, and WeaponSwitching
    /// comes before Guns fills in its gun fields. The items argument supplies the fire effect, the
    /// eyes and the guns' pickups.
    /// </summary>
    static GameObject Player(Items items)
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.position = new Vector3(0f, 30f, 0f);
        player.AddComponent<CharacterController>();
        SimpleControls controls = player.AddComponent<SimpleControls>();
        controls.gravity = 40f;
        controls.jumpHeight = 12f;
        controls.jumpSpeed = 10f;
        // The body takes the horizontal mouse axis and the camera children take the vertical one,
        // so pitching the view never tilts the CharacterController.
        player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;

        // The "MainCamera" tag lets Camera.main find this camera. Host's screen report and Where
        // both read it.
        GameObject camera = MainCamera("MainCamera");
        camera.transform.parent = player.transform;
        camera.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        camera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        camera.AddComponent<CameraShake>();
        // The weapon holder hangs under the camera so the guns follow the view's pitch. Its "Walk
        // Bobble" child is the holder that Guns puts every gun in.
        GameObject weapons = Make("Weapons", camera);
        GameObject bobble = Make("Walk Bobble", weapons);
        WeaponBobbing bobbing = player.AddComponent<WeaponBobbing>();
        bobbing.items = weapons.transform;
        bobbing.itemsWalkBobble = bobble.transform;

        GameObject itemCamera = Make("Item Camera", player);
        // The item camera copies the main camera's local position and pitch axis so the two views
        // line up.
        itemCamera.transform.localPosition = camera.transform.localPosition;
        itemCamera.AddComponent<Camera>();
        itemCamera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        GameObject deathCamera = Make("Death Camera", player);
        // The death camera is also tagged MainCamera but its Camera starts disabled. Camera.main
        // only returns enabled cameras, so the normal camera stays the main one until PlayerDeath
        // switches over.
        deathCamera.tag = "MainCamera";
        deathCamera.transform.localPosition = new Vector3(0f, 3f, -3f);
        deathCamera.AddComponent<Camera>().enabled = false;
        deathCamera.AddComponent<CameraShake>();

        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.godMode = false;
        health.shakeTime = 0.3f;
        health.shakeAmount = 0.1f;
        player.AddComponent<PlayerMana>();
        player.AddComponent<PlayerPocket>();
        player.AddComponent<PlayerStats>().fireEffect = items.fire;
        Memory memory = player.AddComponent<Memory>();
        // The new List copies Levels, so changes the Memory makes to its levels leave
        // Scenes.Levels intact. The victory and main menu names match the scenes that Register
        // adds.
        memory.levels = new List<string>(Levels);
        memory.victoryScreen = "Victory";
        memory.mainMenuScreen = "Main Menu";
        player.AddComponent<PlayerEventDispatcher>();
        PlayerDeath death = player.AddComponent<PlayerDeath>();
        death.normalCamera = camera.GetComponent<Camera>();
        death.itemsCamera = itemCamera.GetComponent<Camera>();
        death.deathCamera = deathCamera.GetComponent<Camera>();
        // The "die" clip is an empty 3-second clip from Clip, on an Animation component on the
        // death camera.
        death.anim = deathCamera.AddComponent<Animation>();
        death.anim.clip = Clip("die", 3f);
        player.AddComponent<PickUpOnCollide>();

        player.AddComponent<AbilitiesSlots>();
        Eyes(player, items);

        WeaponSwitching switching = player.AddComponent<WeaponSwitching>();
        switching.showHideAnim = weapons.AddComponent<Animation>();
        switching.showHideAnim.AddClip(Clip("hide_weapon", 0.2f), "hide_weapon");
        switching.showHideAnim.AddClip(Clip("show_weapon", 0.2f), "show_weapon");
        Guns(switching, bobble, items);

        Shop(player.AddComponent<Shopping>());
        player.AddComponent<CharBuffer>();
        player.AddComponent<Cheats>();
        player.AddComponent<TakeScreenshot>();
        return player;
    }

    // The shop's NGUI panel, carried by the player: the container its buttons are added to, the
    // button prefab whose click buys its entry, and the close button. NGUI shows it through its own
    // camera; here it is kept well out of the level's way.
    static void Shop(Shopping shop)
    {
        // The panel sits 1000 units below the player, away from anything the level's cameras show.
        GameObject panel = Make("Shop UI", shop.gameObject);
        panel.transform.localPosition = Vector3.down * 1000f;
        shop.shopContainer = Make("Shop", panel);
        UIButton close = Button("Close", panel);
        close.gameObject.AddComponent<UIWidget>().height = 40;
        EventDelegate.Add(close.onClick, shop.ExitShop);
        shop.closeButton = close.gameObject;

        // With a null parent, Button makes the object through Engine.Prefab. The result is a
        // template for the shop to copy, not a child of the panel.
        UIButton entry = Button(string.Empty, null);
        entry.name = "Shop Button";
        ShopButton button = entry.gameObject.AddComponent<ShopButton>();
        // The title is fetched before the Price label is added. At that point the button's own
        // label is the only UILabel, so GetComponentInChildren cannot return the price.
        button.title = entry.GetComponentInChildren<UILabel>();
        button.costLabel = Label(string.Empty, entry.gameObject);
        // The rename makes Host print the cost as "UI: Price: …". Host leaves out the name prefix
        // only for labels still named "Label".
        button.costLabel.name = "Price";
        button.currency = Make("Currency", entry.gameObject).AddComponent<UISprite>();
        // The heart and key icons are blank 16×16 textures that differ only in name.
        button.heart = new Texture2D(16, 16) { name = "heart" };
        button.key = new Texture2D(16, 16) { name = "key" };
        EventDelegate.Add(entry.onClick, button.Clicked);
        shop.buttonPrefab = entry.gameObject;
    }

    /// <summary>
    /// Makes a clip with just a name and a length and no curves, so playing it only passes the
    /// time.
    /// </summary>
    static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip { name = name, length = length };
    }
}
