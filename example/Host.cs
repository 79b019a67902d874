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
    static readonly Dictionary<Component, string> lastTexts = new Dictionary<Component, string>();

    /// <summary>Loads "Main Menu" with every scene registered, as the player starts the game.</summary>
    public static void Start()
    {
        Engine.Reset();
        lastGui = string.Empty;
        lastLevel = null;
        lastScreen = null;
        lastTexts.Clear();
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
            Show(label, label.text, shown, "UI: ");
        }
        foreach (TextMesh mesh in Components<TextMesh>().Where(m => m.gameObject.activeInHierarchy))
        {
            Show(mesh, mesh.text, mesh.name + ": " + mesh.text, "Text: ");
        }
    }

    // Prints what a widget or text mesh shows when it changes, once it has shown some text.
    static void Show(Component widget, string text, string shown, string kind)
    {
        string last;
        if ((lastTexts.TryGetValue(widget, out last) || text.Length > 0) && last != shown)
        {
            lastTexts[widget] = shown;
            Debug.output(kind + shown);
        }
    }

    static IEnumerable<T> Components<T>()
    {
        return Engine.SceneObjects().SelectMany(g => g.GetComponents<T>());
    }

    /// <summary>Clicks the NGUI button whose label reads text, an enabled one where there is one, as NGUI's camera sends OnClick, or else the GUI button with that text.</summary>
    public static bool Click(string text)
    {
        UILabel label = Components<UILabel>().Where(l => l.text == text && l.gameObject.activeInHierarchy && l.transform.parent != null && l.transform.parent.GetComponent<UIButton>() != null).OrderBy(l => !l.transform.parent.GetComponent<UIButton>().isEnabled).FirstOrDefault();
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

    /// <summary>Holds the key for one frame and releases it in the next.</summary>
    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Step(1);
        Input.SetKey(key, false);
        Step(1);
    }

    /// <summary>Presses the key of each letter and digit of text for one frame, as the player types it.</summary>
    public static void Type(string text)
    {
        foreach (char c in text.ToUpperInvariant())
        {
            if (char.IsLetterOrDigit(c))
            {
                Press(char.IsDigit(c) ? KeyCode.Alpha0 + (c - '0') : KeyCode.A + (c - 'A'));
            }
        }
    }

    /// <summary>Prints where the player stands and looks, the room it is in and what a shot at the crosshair would meet.</summary>
    public static void Where()
    {
        GameObject player = GameObject.FindWithTag("Player");
        Camera camera = UnityEngine.Camera.main;
        if (player == null || camera == null)
        {
            Console.WriteLine("? no player");
            return;
        }
        Vector3 p = player.transform.position;
        Vector3 f = camera.transform.forward;
        LevelGeneration level = UnityEngine.Object.FindObjectOfType<LevelGeneration>();
        RoomPrefab room = Components<RoomPrefab>().FirstOrDefault(r => r.collider.bounds.Contains(p));
        string inside = room == null ? "no room" : string.Format(CultureInfo.InvariantCulture, "the {0} room at ({1}, {2})", room.type,
            Mathf.RoundToInt(room.transform.position.x / level.roomSide), Mathf.RoundToInt(-room.transform.position.z / level.roomSide));
        RaycastHit hit;
        string seen = Physics.Raycast(camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit, Mathf.Infinity, ~(1 << Scenes.PlayerLayer | 1 << Scenes.VolumeLayer | 1 << Scenes.EnemyLayer))
            ? string.Format(CultureInfo.InvariantCulture, "{0}{1} {2:0.#} away", hit.collider.name, Owner(hit.collider), hit.distance) : "nothing";
        Debug.output(string.Format(CultureInfo.InvariantCulture, "Where: ({0:0.#}, {1:0.#}, {2:0.#}) facing ({3:0.##}, {4:0.##}, {5:0.##}), in {6}, looking at {7}",
            p.x, p.y, p.z, f.x, f.y, f.z, inside, seen));
    }

    // The enemy a hitbox belongs to.
    static string Owner(Collider collider)
    {
        EnemyHitbox hitbox = collider.GetComponent<EnemyHitbox>();
        return hitbox != null && hitbox.health != null && hitbox.health.gameObject != collider.gameObject ? " of " + hitbox.health.name : string.Empty;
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
                Press(Input.ParseKey(rest));
                break;
            case "scroll":
                Input.SetAxis("Mouse ScrollWheel", float.Parse(rest, CultureInfo.InvariantCulture));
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
            case "type":
                Type(rest);
                break;
            case "where":
                Where();
                break;
            default:
                Console.WriteLine("? commands: step [n], hold KEY, release KEY, press KEY, mouse DX DY, scroll N, click TEXT, slide NAME VALUE, pick ITEM, toggle NAME, type TEXT, where, quit");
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
