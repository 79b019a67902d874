// The scenes the game loads by name, built in code from GameObjects with the game's components, as
// the engine's scene files would hold them; art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        // The project's layer collision matrix: enemy bodies don't collide with hitboxes, the
        // player's shots pass the player, enemy bodies and each other, debris falls past the
        // player, and the trigger volumes of rooms, exits,
        // eggs and teleporters only meet the player.
        Physics.IgnoreLayerCollision(EnemyLayer, HitboxLayer);
        Physics.IgnoreLayerCollision(ProjectileLayer, PlayerLayer);
        Physics.IgnoreLayerCollision(ProjectileLayer, EnemyLayer);
        Physics.IgnoreLayerCollision(ProjectileLayer, ProjectileLayer);
        Physics.IgnoreLayerCollision(DebrisLayer, PlayerLayer);
        // All 32 layers are visited, VolumeLayer itself included, so volumes meet nothing but the
        // player, not even each other.
        for (int layer = 0; layer < 32; layer++)
        {
            if (layer != PlayerLayer)
            {
                Physics.IgnoreLayerCollision(VolumeLayer, layer);
            }
        }
        // Each name here pairs with the method that builds that scene. Every level in Levels
        // shares the Floor builder, and "Main Menu" and "Victory" are the names the player's
        // Memory and Host.Start load.
        Engine.AddScene("Main Menu", MainMenu);
        foreach (string level in Levels)
        {
            Engine.AddScene(level, Floor);
        }
        Engine.AddScene("Victory", Victory);
    }

    /// <summary>
    /// SetParent with false keeps the new object's identity local transform, so it starts at its
    /// parent's origin. A null parent leaves it at the scene root.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>
    /// The object is always named "Main Camera". Every call passes "MainCamera" as the tag, which
    /// is what Camera.main looks for.
    /// </summary>
    static GameObject MainCamera(string tag)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = tag;
        camera.AddComponent<Camera>();
        return camera;
    }

    // An NGUI button: a collider to click, the button and a label child with the text.
    static UIButton Button(string text, GameObject parent, int height = 40)
    {
        // A null parent means a template made through Engine.Prefab, as with the run button, the
        // shop entry and the key binding rows. Otherwise the button is a child named after its
        // text.
        GameObject go = parent != null ? Make(text, parent) : Engine.Prefab(text);
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        Label(text, go, height);
        return button;
    }

    static UILabel Label(string text, GameObject parent, int height = 40)
    {
        // Every label object is named "Label", so Host prints only its text. Callers rename a
        // label, as with "FOV", "Mouse sensitivity" and "Price", to have it printed with that name
        // in front.
        UILabel label = Make("Label", parent).AddComponent<UILabel>();
        label.text = text;
        label.height = height;
        return label;
    }

    static ItemUpgrade Upgrade(ItemUpgrade.UpgradeTypes type)
    {
        // The pickup is named after the upgrade type, for example "Greedy". Its description is
        // looked up in UpgradeDescriptions by that same type.
        ItemUpgrade item = Pickup<ItemUpgrade>(type.ToString(), "ItemUpgrade");
        item.upgrade = type;
        item.description = UpgradeDescriptions[type];
        return item;
    }

    static void MainMenu()
    {
        MainCamera("MainCamera");

        RunSettings runSettings = new GameObject("RunSettings").AddComponent<RunSettings>();
        // Six custom runs: a plain run, two with a fixed eye, one with a random eye, and two that
        // start with an upgrade item.
        runSettings.runs = new List<CustomRun>
        {
            new CustomRun(),
            new CustomRun { eye = "Polymorph" },
            new CustomRun { upgradeItems = { Upgrade(ItemUpgrade.UpgradeTypes.Greedy) } },
            new CustomRun { eye = "Thievery" },
            new CustomRun { randomEye = true },
            new CustomRun { upgradeItems = { Upgrade(ItemUpgrade.UpgradeTypes.Compass) } }
        };

        GameObject root = new GameObject("UI Root");
        SplashScreen splash = root.AddComponent<SplashScreen>();
        GameObject main = Make("Main Screen", root);
        splash.mainScreen = main.AddComponent<UIWidget>();
        // Both tweens start disabled with their start values set: alpha from 0 and position from
        // 800 units to the left. The main screen therefore shows at rest until SplashScreen runs a
        // tween.
        TweenAlpha fade = main.AddComponent<TweenAlpha>();
        fade.from = 0f;
        fade.enabled = false;
        TweenPosition slide = main.AddComponent<TweenPosition>();
        slide.from = new Vector3(-800f, 0f, 0f);
        slide.enabled = false;
        splash.playButton = Button("Play", main);
        splash.settingsButton = Button("Settings", main);
        splash.quitButton = Button("Quit", main);
        splash.updateButton = Button("Update", main);
        // The Update button starts with its UIButton component turned off.
        splash.updateButton.enabled = false;
        splash.versionLabel = Label(string.Empty, main);
        // Only Play and Quit are wired here. The Settings button's click is added inside Settings,
        // where the menu it opens exists.
        EventDelegate.Add(splash.playButton.onClick, splash.HideMainScreen);
        EventDelegate.Add(splash.quitButton.onClick, splash.Quit);

        splash.settingsScreen = Settings(root, splash.settingsButton);
        splash.runContainer = Make("Runs", root);
        UIButton runButton = Button("Run", null);
        RunButton run = runButton.gameObject.AddComponent<RunButton>();
        run.label = runButton.GetComponentInChildren<UILabel>();
        EventDelegate.Add(runButton.onClick, run.Clicked);
        splash.runButton = runButton.gameObject;
    }

    static void Victory()
    {
        MainCamera("MainCamera");
        new GameObject("Win Screen").AddComponent<WinScreen>();
    }

    /// <summary>
    /// Makes a named child with a BoxCollider for NGUI to hit, and adds the control T to it.
    /// </summary>
    static T Control<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = Make(name, parent);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    // The NGUI settings panel, shown by the main screen's settings button.
    static UIWidget Settings(GameObject root, UIButton settingsButton)
    {
        GameObject panel = Make("Settings Screen", root);
        UIWidget widget = panel.AddComponent<UIWidget>();
        TweenAlpha fade = panel.AddComponent<TweenAlpha>();
        fade.from = 0f;
        // Setting the tween's value as well as its from makes the settings panel start at alpha 0,
        // hidden behind the main screen.
        fade.value = 0f;
        fade.enabled = false;

        SettingsMenu menu = Make("Settings", panel).AddComponent<SettingsMenu>();
        menu.container = panel;
        // These object names are what Host's slide and toggle commands match. For "slide FOV
        // Slider 0.5", the last space splits the input into the name "FOV Slider" and the value
        // 0.5.
        menu.resolutionsList = Control<UIPopupList>("Resolution", panel);
        menu.aaList = Control<UIPopupList>("Anti-aliasing", panel);
        menu.FOVSlider = Control<UISlider>("FOV Slider", panel);
        menu.FOVLabel = Label(string.Empty, panel);
        menu.FOVLabel.name = "FOV";
        menu.soundSlider = Control<UISlider>("Sound Slider", panel);
        menu.musicSlider = Control<UISlider>("Music Slider", panel);
        menu.mouseSlider = Control<UISlider>("Mouse Slider", panel);
        menu.mouseLabel = Label(string.Empty, panel);
        menu.mouseLabel.name = "Mouse sensitivity";
        menu.inverseToggle = Control<UIToggle>("Inverse Y", panel);
        menu.fullscreenToggle = Control<UIToggle>("Fullscreen", panel);
        menu.vsyncToggle = Control<UIToggle>("Vsync", panel);
        menu.backButton = Button("Back", panel);
        // Apply, Hide and Reset keys are not stored on the menu; each one only calls its menu
        // method on click.
        EventDelegate.Add(Button("Apply", panel).onClick, menu.ApplyVideoSettings);
        EventDelegate.Add(Button("Hide", panel).onClick, menu.HideSettings);
        EventDelegate.Add(Button("Reset keys", panel).onClick, menu.ResetKeys);
        EventDelegate.Add(settingsButton.onClick, menu.ShowSettings);

        menu.keybindingsContainer = Make("Key Bindings", panel);
        menu.keybindingsContainer.AddComponent<UIScrollView>();
        // The key binding row is a template with an action label and two 30-high buttons. Each
        // button's label is fetched through that button, so the row's action label is never picked
        // up.
        KeybindingButton row = Engine.Prefab("Key Binding").AddComponent<KeybindingButton>();
        row.actionLabel = Label(string.Empty, row.gameObject, 30);
        row.primaryButton = Button(string.Empty, row.gameObject, 30);
        row.primaryLabel = row.primaryButton.GetComponentInChildren<UILabel>();
        row.secondaryButton = Button(string.Empty, row.gameObject, 30);
        row.secondaryLabel = row.secondaryButton.GetComponentInChildren<UILabel>();
        menu.keybindingButton = row.gameObject;
        return widget;
    }
}
