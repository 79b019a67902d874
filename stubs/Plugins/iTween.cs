// Replacement of the iTween animation library: each tween is an iTween component added to the
// target GameObject that animates it from the next frame on and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub knows only six of iTween's ease types; a string naming another, such as "linear",
    /// fails to parse in GetEase and falls back to easeOutExpo instead of being honored.
    /// </summary>
    public enum EaseType
    {
        easeOutQuad,
        easeOutSine,
        easeInOutSine,
        easeInOutQuart,
        easeOutQuint,
        easeOutExpo
    }

    enum Kind
    {
        Move,
        Scale,
        Color,
        ShakePosition,
        ShakeRotation,
        ShakeScale
    }

    Kind kind;
    Hashtable args;
    float duration;
    EaseType ease;
    bool ignoreTimeScale;
    bool isLocal;
    bool relative;
    float elapsed;
    bool started;
    Vector3 from;
    Vector3 to;
    Color[] fromColors;
    Color[] toColors;
    Material[] materials;
    string colorName;
    GUITexture fadedTexture;

    /// <summary>Makes the argument table of the functions below from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash requires an even number of arguments!");
            return table;
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves to "position" (local coordinates with "islocal").</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, false);
    }

    /// <summary>Moves by "amount" or by "x", "y", "z" (in local coordinates with "islocal").</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, true);
    }

    /// <summary>Called every frame: moves part of the way to "position", reaching it in about "time" seconds.</summary>
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        bool local = GetBool(args, "islocal");
        float time = GetFloat(args, "time", 1f);
        float dt = GetBool(args, "ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
        float step = time > 0f ? Mathf.Clamp01(dt / time) : 1f;
        Transform t = target.transform;
        Vector3 current = local ? t.localPosition : t.position;
        Vector3 goal = args.ContainsKey("position") ? (Vector3)args["position"] : current;
        Vector3 next = Vector3.Lerp(current, goal, step);
        if (local)
        {
            t.localPosition = next;
        }
        else
        {
            t.position = next;
        }
    }

    /// <summary>Scales to "scale".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, false);
    }

    /// <summary>Fades the color of the GUITexture, or of the named material color ("namedcolorvalue", default "_Color") of the renderers, to "color" and/or "r", "g", "b", "a".</summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Color, false);
    }

    /// <summary>Shakes the position by up to "amount", less and less, and puts it back at the end.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ShakePosition, false);
    }

    /// <summary>Shakes the rotation by up to "amount" degrees on each axis.</summary>
    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ShakeRotation, false);
    }

    /// <summary>Shakes the scale by up to "amount".</summary>
    public static void ShakeScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ShakeScale, false);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, bool relative)
    {
        if (target == null)
        {
            return;
        }
        // A new tween of a kind replaces the one of that kind already running on the object.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind && running.args != null)
            {
                Destroy(running);
                running.args = null;
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only "time" sets the length; iTween's "speed", "delay" and "looptype" arguments are not
        // read in this stub, so such a tween plays once, right away, over 1 second when "time" is
        // missing.
        tween.duration = GetFloat(args, "time", 1f);
        tween.ignoreTimeScale = GetBool(args, "ignoretimescale");
        tween.isLocal = GetBool(args, "islocal");
        tween.ease = GetEase(args);
        tween.relative = relative;
    }

    static float GetFloat(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    static bool GetBool(Hashtable args, string key)
    {
        return args.ContainsKey(key) && Convert.ToBoolean(args[key]);
    }

    static EaseType GetEase(Hashtable args)
    {
        object value = args["easetype"];
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        EaseType parsed;
        if (value is string && Enum.TryParse((string)value, out parsed))
        {
            return parsed;
        }
        return EaseType.easeOutExpo;
    }

    static float Evaluate(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine:
                return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInOutQuart:
                return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 4f) / 2f;
            case EaseType.easeOutQuint:
                return 1f - Mathf.Pow(1f - t, 5f);
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    // Takes the start and end values on the first frame the tween plays.
    void Begin()
    {
        Transform t = transform;
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? t.localPosition : t.position;
                if (relative)
                {
                    Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
                    amount = new Vector3(GetFloat(args, "x", amount.x), GetFloat(args, "y", amount.y), GetFloat(args, "z", amount.z));
                    to = from + amount;
                }
                else
                {
                    // A "position" given as a Transform throws an InvalidCastException in this
                    // stub, and "x", "y", "z" are ignored for MoveTo here, whereas iTween's MoveTo
                    // accepts both.
                    to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
                }
                break;
            case Kind.Scale:
                from = t.localScale;
                // Only a Vector3 "scale" is read; iTween's ScaleTo also takes a Transform or
                // separate "x", "y", "z", which this stub ignores.
                to = args.ContainsKey("scale") ? (Vector3)args["scale"] : from;
                break;
            case Kind.ShakePosition:
                from = isLocal ? t.localPosition : t.position;
                break;
            case Kind.ShakeRotation:
                from = t.localEulerAngles;
                break;
            case Kind.ShakeScale:
                from = t.localScale;
                break;
            case Kind.Color:
                BeginColor();
                break;
        }
        if (kind == Kind.ShakePosition || kind == Kind.ShakeRotation || kind == Kind.ShakeScale)
        {
            to = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
        }
    }

    void BeginColor()
    {
        fadedTexture = GetComponent<GUITexture>();
        colorName = args.ContainsKey("namedcolorvalue") ? (string)args["namedcolorvalue"] : "_Color";
        if (fadedTexture != null)
        {
            fromColors = new[] { fadedTexture.color };
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            materials = new Material[renderers.Length];
            fromColors = new Color[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                materials[i] = renderers[i].material;
                fromColors[i] = materials[i].GetColor(colorName);
            }
        }
        toColors = new Color[fromColors.Length];
        for (int i = 0; i < fromColors.Length; i++)
        {
            Color c = args.ContainsKey("color") ? (Color)args["color"] : fromColors[i];
            toColors[i] = new Color(GetFloat(args, "r", c.r), GetFloat(args, "g", c.g), GetFloat(args, "b", c.b), GetFloat(args, "a", c.a));
        }
    }

    void Update()
    {
        if (args == null)
        {
            // A copy made by Instantiate carries no tween.
            Destroy(this);
            return;
        }
        if (!started)
        {
            started = true;
            Begin();
        }
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Sample(factor);
        if (factor >= 1f)
        {
            Hashtable done = args;
            args = null;
            Destroy(this);
            Complete(done);
        }
    }

    void Sample(float factor)
    {
        Transform t = transform;
        float eased = Evaluate(ease, factor);
        float shake = 1f - factor;
        Vector3 offset = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z)) * shake;
        switch (kind)
        {
            case Kind.Move:
                SetPosition(Vector3.LerpUnclamped(from, to, eased));
                break;
            case Kind.Scale:
                t.localScale = Vector3.LerpUnclamped(from, to, eased);
                break;
            case Kind.ShakePosition:
                SetPosition(from + offset);
                break;
            case Kind.ShakeRotation:
                t.localRotation = Quaternion.Euler(from + offset);
                break;
            case Kind.ShakeScale:
                t.localScale = from + offset;
                break;
            case Kind.Color:
                for (int i = 0; i < fromColors.Length; i++)
                {
                    Color c = Color.Lerp(fromColors[i], toColors[i], eased);
                    if (fadedTexture != null)
                    {
                        fadedTexture.color = c;
                    }
                    else if (materials[i] != null)
                    {
                        materials[i].SetColor(colorName, c);
                    }
                }
                break;
        }
    }

    void SetPosition(Vector3 position)
    {
        if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }

    // Sends the message named "oncomplete" to "oncompletetarget", or to the animated object.
    void Complete(Hashtable done)
    {
        string method = done["oncomplete"] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject receiver = done.ContainsKey("oncompletetarget") ? done["oncompletetarget"] as GameObject : gameObject;
        if (receiver != null)
        {
            // Sent with no argument: "oncompleteparams" is ignored, and "onstart" and "onupdate"
            // are never sent, unlike iTween.
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
