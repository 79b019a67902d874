// The host's part: starts the game on the main menu, runs frames, presses keys and buttons, and
// prints what the game logs and the text its GUI and NGUI widgets show when it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    static string lastGui = string.Empty;
    static string lastLevel;
    static string lastScreen;
    static readonly Dictionary<UILabel, string> lastLabels = new Dictionary<UILabel, string>();

    /// <summary>Loads "Main Menu" with every scene registered, as the player starts the game.</summary>
    public static void Start()
    {
        Engine.Reset();
        lastGui = string.Empty;
        lastLevel = null;
        lastScreen = null;
        lastLabels.Clear();
        Scenes.Register();
        Engine.LoadLevel("Main Menu");
        Step(1);
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
        {
            Engine.Step();
            Report();
        }
    }

    static void Report()
    {
        if (Application.loadedLevelName != lastLevel)
        {
            lastLevel = Application.loadedLevelName;
            Debug.output("Level: " + lastLevel);
        }
        Camera camera = UnityEngine.Camera.main;
        string screen = string.Format(CultureInfo.InvariantCulture, "{0}x{1}{2}, anti-aliasing {3}, vsync {4}, volume {5:0.##}, field of view {6:0.#}",
            Screen.width, Screen.height, Screen.fullScreen ? " fullscreen" : string.Empty, QualitySettings.antiAliasing, QualitySettings.vSyncCount,
            AudioListener.volume, camera != null ? camera.fieldOfView : 0f);
        if (screen != lastScreen)
        {
            lastScreen = screen;
            Debug.output("Screen: " + screen);
        }
        string gui = string.Join(" | ", GUI.texts);
        if (gui != lastGui)
        {
            lastGui = gui;
            Debug.output("GUI: " + gui);
        }
        foreach (UILabel label in Components<UILabel>().Where(l => l.gameObject.activeInHierarchy))
        {
            UIButton button = label.transform.parent != null ? label.transform.parent.GetComponent<UIButton>() : null;
            string shown = (label.name == "Label" ? string.Empty : label.name + ": ") + label.text + (button != null && !button.isEnabled ? " (disabled)" : string.Empty);
            string last;
            if ((lastLabels.TryGetValue(label, out last) || label.text.Length > 0) && last != shown)
            {
                lastLabels[label] = shown;
                Debug.output("UI: " + shown);
            }
        }
    }

    static IEnumerable<T> Components<T>()
    {
        return Engine.SceneObjects().SelectMany(g => g.GetComponents<T>());
    }

    /// <summary>Clicks the NGUI button whose label reads text, as NGUI's camera sends OnClick, or else the GUI button with that text.</summary>
    public static bool Click(string text)
    {
        UILabel label = Components<UILabel>().FirstOrDefault(l => l.text == text && l.gameObject.activeInHierarchy && l.transform.parent != null && l.transform.parent.GetComponent<UIButton>() != null);
        if (label != null)
        {
            label.transform.parent.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Step(1);
            return true;
        }
        Input.SetKey(KeyCode.Mouse0, true);
        Step(1);
        Input.SetKey(KeyCode.Mouse0, false);
        GUI.Click(text);
        Step(1);
        return GUI.clicked;
    }

    /// <summary>Sets the NGUI slider on the object with this name to a value from 0 to 1.</summary>
    public static bool Slide(string name, float value)
    {
        UISlider slider = Components<UISlider>().FirstOrDefault(s => s.name == name);
        if (slider != null)
        {
            slider.value = value;
            Step(1);
        }
        return slider != null;
    }

    /// <summary>Picks the item from the NGUI popup list that holds it.</summary>
    public static bool Pick(string item)
    {
        UIPopupList list = Components<UIPopupList>().FirstOrDefault(l => l.items.Contains(item));
        if (list != null)
        {
            list.value = item;
            Step(1);
        }
        return list != null;
    }

    /// <summary>Clicks the NGUI toggle on the object with this name.</summary>
    public static bool Toggle(string name)
    {
        UIToggle toggle = Components<UIToggle>().FirstOrDefault(t => t.name == name);
        if (toggle != null)
        {
            toggle.gameObject.SendMessage("OnClick");
            Step(1);
        }
        return toggle != null;
    }

    /// <summary>Runs the typed commands of the README until "quit", the end of the input or Application.Quit.</summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string rest = words.Length > 1 ? words[1] : string.Empty;
            try
            {
                if (!Command(words[0].ToLowerInvariant(), rest))
                {
                    return;
                }
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }

    static bool Command(string verb, string rest)
    {
        switch (verb)
        {
            case "quit":
                return false;
            case "step":
                Step(rest.Length > 0 ? int.Parse(rest, CultureInfo.InvariantCulture) : 1);
                break;
            case "hold":
            case "release":
                Input.SetKey(Input.ParseKey(rest), verb == "hold");
                Step(1);
                break;
            case "press":
                Input.SetKey(Input.ParseKey(rest), true);
                Step(1);
                Input.SetKey(Input.ParseKey(rest), false);
                Step(1);
                break;
            case "mouse":
                string[] d = rest.Split(' ');
                Input.SetAxis("Mouse X", float.Parse(d[0], CultureInfo.InvariantCulture));
                Input.SetAxis("Mouse Y", float.Parse(d[1], CultureInfo.InvariantCulture));
                Step(1);
                break;
            case "click":
                Report(Click(rest), "no button " + rest);
                break;
            case "slide":
                int space = rest.LastIndexOf(' ');
                Report(Slide(rest.Substring(0, space), float.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture)), "no slider " + rest);
                break;
            case "pick":
                Report(Pick(rest), "no list holds " + rest);
                break;
            case "toggle":
                Report(Toggle(rest), "no toggle " + rest);
                break;
            default:
                Console.WriteLine("? commands: step [n], hold KEY, release KEY, press KEY, mouse DX DY, click TEXT, slide NAME VALUE, pick ITEM, toggle NAME, quit");
                break;
        }
        return true;
    }

    static void Report(bool done, string failure)
    {
        if (!done)
        {
            Console.WriteLine("? " + failure);
        }
    }
}
