// Stand-in for the cInput asset: named actions bound to one or two keys (engine KeyCode names, plus the
// mouse-movement names "Mouse Left/Right/Up/Down"), axes made of two actions, read from UnityEngine.Input;
// and cGUI, its key-editor settings.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
    const float Sensitivity = 3f;   // units a second that GetAxis moves toward its key value

    class Binding { public string primary, secondary; }
    class Axis { public string negative, positive; public float smoothed; int frame = -1;
        public float Step(float raw)
        {
            if (frame == Time.frameCount) return smoothed;
            frame = Time.frameCount;
            smoothed = Mathf.MoveTowards(smoothed, raw, Sensitivity * Time.deltaTime);
            return smoothed;
        }
    }

    static readonly Dictionary<string, Binding> keys = new Dictionary<string, Binding>();
    static readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
    static readonly HashSet<string> warned = new HashSet<string>();

    public static void Init()
    {
        keys.Clear();
        axes.Clear();
        warned.Clear();
    }

    public static void SetKey(string action, string primary) => SetKey(action, primary, "None");

    public static void SetKey(string action, string primary, string secondary)
    {
        keys[action] = new Binding { primary = primary, secondary = secondary };
    }

    public static void SetAxis(string description, string negativeAction, string positiveAction)
    {
        foreach (var a in new[] { negativeAction, positiveAction })
            if (!keys.ContainsKey(a)) Debug.LogError("cInput: can't set up axis \"" + description + "\": no action \"" + a + "\"");
        axes[description] = new Axis { negative = negativeAction, positive = positiveAction };
    }

    public static bool GetKey(string action) => Check(action, KeyValue) > 0f;
    public static bool GetKeyDown(string action) => Check(action, k => KeyEdge(k, true)) > 0f;
    public static bool GetKeyUp(string action) => Check(action, k => KeyEdge(k, false)) > 0f;
    public static bool GetButtonUp(string action) => GetKeyUp(action);

    /// <summary>Positive action's value minus the negative one's: -1..1 for keys, the mouse movement for mouse names.</summary>
    public static float GetAxisRaw(string description)
    {
        if (!axes.TryGetValue(description, out var axis))
        {
            Warn(description, "cInput: no axis named \"" + description + "\"");
            return 0f;
        }
        return Check(axis.positive, KeyValue) - Check(axis.negative, KeyValue);
    }

    /// <summary>Like GetAxisRaw, but key axes move toward the key value over a third of a second.</summary>
    public static float GetAxis(string description)
    {
        float raw = GetAxisRaw(description);
        if (!axes.TryGetValue(description, out var axis)) return 0f;
        if (IsMouse(keys.TryGetValue(axis.positive, out var b) ? b.primary : null)) return raw;
        return axis.Step(raw);
    }

    static float Check(string action, Func<string, float> read)
    {
        if (!keys.TryGetValue(action, out var b))
        {
            Warn(action, "cInput: couldn't find a key match for \"" + action + "\"");
            return 0f;
        }
        return Math.Max(read(b.primary), read(b.secondary));
    }

    static bool IsMouse(string name) => name != null && name.StartsWith("Mouse ");

    static float KeyValue(string name)
    {
        switch (name)
        {
            case null: case "": case "None": return 0f;
            case "Mouse Left": return Math.Max(0f, -Input.GetAxis("Mouse X"));
            case "Mouse Right": return Math.Max(0f, Input.GetAxis("Mouse X"));
            case "Mouse Up": return Math.Max(0f, Input.GetAxis("Mouse Y"));
            case "Mouse Down": return Math.Max(0f, -Input.GetAxis("Mouse Y"));
        }
        return TryKeyCode(name, out var code) && Input.GetKey(code) ? 1f : 0f;
    }

    static float KeyEdge(string name, bool down)
    {
        if (name == null || name == "None" || IsMouse(name) || !TryKeyCode(name, out var code)) return 0f;
        return (down ? Input.GetKeyDown(code) : Input.GetKeyUp(code)) ? 1f : 0f;
    }

    static bool TryKeyCode(string name, out KeyCode code)
    {
        if (Enum.TryParse(name, false, out code)) return true;
        Warn(name, "cInput: \"" + name + "\" is not a key name");
        return false;
    }

    static void Warn(string what, string message)
    {
        if (warned.Add(what)) Debug.LogWarning(message);
    }
}

public static class cGUI
{
    public static GUISkin cSkin;
    public static Color bgColor = Color.white;
    public static Vector2 windowMaxSize = new Vector2(1920, 1080);

    /// <summary>True while the key-editor window is shown.</summary>
    public static bool showingInputGUI { get; private set; }

    /// <summary>
    /// Only flips the flag, so no key-editor window is ever drawn here, unlike cInput's cGUI, which
    /// shows one for rebinding keys.
    /// </summary>
    public static void ToggleGUI() => showingInputGUI = !showingInputGUI;
}
