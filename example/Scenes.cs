// The scenes the game loads by name, built in code from GameObjects with the game's components, as
// the engine's scene files would hold them; art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Main Menu", MainMenu);
        Engine.AddScene("Floor 00", Floor);
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    static GameObject Camera(string tag)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = tag;
        camera.AddComponent<Camera>();
        return camera;
    }

    // An NGUI button: a collider to click, the button and a label child with the text.
    static UIButton Button(string text, GameObject parent, int height = 40)
    {
        GameObject go = parent != null ? Make(text, parent) : Engine.Prefab(text);
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        Label(text, go, height);
        return button;
    }

    static UILabel Label(string text, GameObject parent, int height = 40)
    {
        UILabel label = Make("Label", parent).AddComponent<UILabel>();
        label.text = text;
        label.height = height;
        return label;
    }

    static ItemUpgrade Upgrade(ItemUpgrade.UpgradeTypes type, string description)
    {
        GameObject go = Engine.Prefab(type.ToString());
        go.tag = "ItemUpgrade";
        ItemUpgrade item = go.AddComponent<ItemUpgrade>();
        item.upgrade = type;
        item.itemName = type.ToString();
        item.description = description;
        return item;
    }

    static void MainMenu()
    {
        Camera("MainCamera");

        RunSettings runSettings = new GameObject("RunSettings").AddComponent<RunSettings>();
        runSettings.runs = new List<CustomRun>
        {
            new CustomRun(),
            new CustomRun { eye = "Polymorph" },
            new CustomRun { upgradeItems = { Upgrade(ItemUpgrade.UpgradeTypes.Greedy, "spending may cost nothing") } },
            new CustomRun { eye = "Thievery" },
            new CustomRun { randomEye = true },
            new CustomRun { upgradeItems = { Upgrade(ItemUpgrade.UpgradeTypes.Compass, "the map shows everything") } }
        };

        GameObject root = new GameObject("UI Root");
        SplashScreen splash = root.AddComponent<SplashScreen>();
        GameObject main = Make("Main Screen", root);
        splash.mainScreen = main.AddComponent<UIWidget>();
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
        splash.updateButton.enabled = false;
        splash.versionLabel = Label(string.Empty, main);
        EventDelegate.Add(splash.playButton.onClick, splash.HideMainScreen);
        EventDelegate.Add(splash.quitButton.onClick, splash.Quit);

        splash.settingsScreen = Make("Settings Screen", root).AddComponent<UIWidget>();
        splash.runContainer = Make("Runs", root);
        UIButton runButton = Button("Run", null);
        RunButton run = runButton.gameObject.AddComponent<RunButton>();
        run.label = runButton.GetComponentInChildren<UILabel>();
        EventDelegate.Add(runButton.onClick, run.Clicked);
        splash.runButton = runButton.gameObject;
    }

    // The first level; the level issue fills it.
    static void Floor()
    {
        Camera("MainCamera");
    }
}
