// Replacement of the cInput key binding library: named actions with a primary and a secondary
// binding, axes made of two actions, rebinding to the next key pressed, and the changed bindings
// kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
    // A binding is the name of a KeyCode ("A", "Space", "Mouse0", "Joystick1Button0"), a
    // direction of the mouse ("Mouse Left", "Mouse Right", "Mouse Up", "Mouse Down"), a joystick
    // axis ("Joy1 Axis 1-", always 0 here) or empty.
    sealed class Action
    {
        public string name;
        public readonly string[] defaults = new string[3];
        public readonly string[] bindings = new string[3];
        public readonly bool[] wasPressed = new bool[3];
    }

    static readonly List<Action> actions = new List<Action>();
    static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
    static int changingIndex = -1;
    static int changingSlot;
    static int changeFrame;
    static cInputDriver driver;

    /// <summary>The number of actions defined.</summary>
    public static int length
    {
        get { return actions.Count; }
    }

    public static void SetKey(string action, string primary)
    {
        SetKey(action, primary, string.Empty);
    }

    /// <summary>Defines an action and its default bindings; a binding changed with ChangeKey and saved is kept.</summary>
    public static void SetKey(string action, string primary, string secondary)
    {
        EnsureDriver();
        Action a = Find(action);
        if (a == null)
        {
            a = new Action { name = action };
            actions.Add(a);
        }
        a.defaults[1] = primary ?? string.Empty;
        a.defaults[2] = secondary ?? string.Empty;
        for (int slot = 1; slot <= 2; slot++)
        {
            string key = PrefKey(a, slot);
            a.bindings[slot] = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : a.defaults[slot];
        }
    }

    /// <summary>Defines an axis that goes from -1 (negative action) to 1 (positive action).</summary>
    public static void SetAxis(string axisName, string negativeAction, string positiveAction)
    {
        axes[axisName] = new[] { negativeAction, positiveAction };
    }

    public static bool GetKey(string action)
    {
        return GetButton(action);
    }

    public static bool GetButton(string action)
    {
        return Value(action) > 0f;
    }

    public static bool GetButtonDown(string action)
    {
        return Edge(action, true);
    }

    public static bool GetButtonUp(string action)
    {
        return Edge(action, false);
    }

    public static float GetAxis(string axisName)
    {
        return GetAxisRaw(axisName);
    }

    public static float GetAxisRaw(string axisName)
    {
        string[] pair;
        if (!axes.TryGetValue(axisName, out pair))
        {
            return 0f;
        }
        return Mathf.Clamp(Value(pair[1]) - Value(pair[0]), -1f, 1f);
    }

    /// <summary>0: the action's name, 1: its primary binding, 2: its secondary binding ("None" if empty, "..." while waiting for ChangeKey).</summary>
    public static string GetText(int index, int slot)
    {
        // A key pressed this frame is taken before it is shown, whichever Update runs first.
        Poll();
        Action a = actions[index];
        if (slot == 0)
        {
            return a.name;
        }
        if (index == changingIndex && slot == changingSlot)
        {
            return "...";
        }
        return string.IsNullOrEmpty(a.bindings[slot]) ? "None" : a.bindings[slot];
    }

    /// <summary>The next key or mouse button pressed, from the next frame on, becomes the binding (1 primary, 2 secondary) of the action at index, and is saved.</summary>
    public static void ChangeKey(int index, int slot)
    {
        if (index < 0 || index >= actions.Count || slot < 1 || slot > 2)
        {
            return;
        }
        EnsureDriver();
        changingIndex = index;
        changingSlot = slot;
        changeFrame = Time.frameCount;
    }

    /// <summary>Puts back the bindings given to SetKey and forgets the saved ones.</summary>
    public static void ResetInputs()
    {
        changingIndex = -1;
        foreach (Action a in actions)
        {
            for (int slot = 1; slot <= 2; slot++)
            {
                a.bindings[slot] = a.defaults[slot];
                if (PlayerPrefs.HasKey(PrefKey(a, slot)))
                {
                    PlayerPrefs.DeleteKey(PrefKey(a, slot));
                }
            }
        }
    }

    static string PrefKey(Action a, int slot)
    {
        return "cInput." + a.name + "." + slot;
    }

    static Action Find(string action)
    {
        return actions.Find(a => a.name == action);
    }

    static void EnsureDriver()
    {
        if (driver == null)
        {
            changingIndex = -1;
            GameObject go = new GameObject("cInput");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<cInputDriver>();
        }
    }

    static float Value(string action)
    {
        Action a = Find(action);
        return a == null ? 0f : Mathf.Max(BindingValue(a.bindings[1]), BindingValue(a.bindings[2]));
    }

    // How far a binding is pressed, 0..1.
    static float BindingValue(string binding)
    {
        switch (binding)
        {
            case null:
            case "":
                return 0f;
            case "Mouse Left":
                return Mathf.Clamp01(-Input.GetAxis("Mouse X"));
            case "Mouse Right":
                return Mathf.Clamp01(Input.GetAxis("Mouse X"));
            case "Mouse Down":
                return Mathf.Clamp01(-Input.GetAxis("Mouse Y"));
            case "Mouse Up":
                return Mathf.Clamp01(Input.GetAxis("Mouse Y"));
        }
        KeyCode key;
        return ParseKey(binding, out key) && Input.GetKey(key) ? 1f : 0f;
    }

    static bool ParseKey(string binding, out KeyCode key)
    {
        return Enum.TryParse(binding, false, out key) && Enum.IsDefined(typeof(KeyCode), key);
    }

    // A key binding uses the key's own down/up; a mouse direction compares with the last frame.
    static bool Edge(string action, bool down)
    {
        Action a = Find(action);
        if (a == null)
        {
            return false;
        }
        EnsureDriver();
        for (int slot = 1; slot <= 2; slot++)
        {
            KeyCode key;
            bool edge;
            if (ParseKey(a.bindings[slot], out key))
            {
                edge = down ? Input.GetKeyDown(key) : Input.GetKeyUp(key);
            }
            else
            {
                bool pressed = BindingValue(a.bindings[slot]) > 0f;
                edge = down ? pressed && !a.wasPressed[slot] : !pressed && a.wasPressed[slot];
            }
            if (edge)
            {
                return true;
            }
        }
        return false;
    }

    // Run by the driver in Update: takes the key being waited for by ChangeKey.
    internal static void Poll()
    {
        if (changingIndex < 0 || Time.frameCount <= changeFrame || changingIndex >= actions.Count)
        {
            return;
        }
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            if (key != KeyCode.None && Input.GetKeyDown(key))
            {
                Action a = actions[changingIndex];
                a.bindings[changingSlot] = key.ToString();
                PlayerPrefs.SetString(PrefKey(a, changingSlot), a.bindings[changingSlot]);
                changingIndex = -1;
                return;
            }
        }
    }

    // Run by the driver in LateUpdate: remembers which bindings were pressed this frame.
    internal static void Remember()
    {
        foreach (Action a in actions)
        {
            for (int slot = 1; slot <= 2; slot++)
            {
                a.wasPressed[slot] = BindingValue(a.bindings[slot]) > 0f;
            }
        }
    }
}

// Lives on a hidden GameObject kept across level loads, made again when it was destroyed.
sealed class cInputDriver : MonoBehaviour
{
    void Update()
    {
        cInput.Poll();
    }

    void LateUpdate()
    {
        cInput.Remember();
    }
}
