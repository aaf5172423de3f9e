// Stand-in for UnityEngine.Input and KeyCode: key and mouse-button state set by the host (Press/Hold/Release), read by the scripts;
// MoveMouse gives the "Mouse X"/"Mouse Y" motion of one frame and moves the pointer as many pixels, Scroll the wheel's turn of one
// frame; Hovered is the object the pointer rests over (EngineLoop sends it the OnMouse messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly List<KeyCode> downs = new List<KeyCode>();
        static readonly HashSet<KeyCode> ups = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        static readonly HashSet<string> warned = new HashSet<string>();
        static string typed = "";
        static Vector2 mouseMove;
        static float scroll;
        /// <summary>The object the pointer rests over, or null.</summary>
        public static GameObject Hovered { get; set; }

        // ---- host control ----
        /// <summary>Key goes down on the next frame and up on the one after.</summary>
        public static void Press(KeyCode key) { Down(key); releaseNext.Add(key); }
        public static void Hold(KeyCode key) { releaseNext.Remove(key); Down(key); }
        public static void Release(KeyCode key) { releaseNext.Remove(key); if (held.Remove(key)) ups.Add(key); }
        /// <summary>The mouse moves by (dx, dy) during this frame.</summary>
        public static void MoveMouse(float dx, float dy) { mouseMove = new Vector2(dx, dy); mousePosition += new Vector3(dx, dy, 0f); }
        /// <summary>The scroll wheel turns by d during this frame.</summary>
        public static void Scroll(float d) => scroll = d;

        static void Down(KeyCode key)
        {
            if (!held.Add(key)) return;
            downs.Add(key);
            char c = CharOf(key);
            if (c != '\0') typed += c;
        }
        static char CharOf(KeyCode k)
        {
            bool shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
            if (k >= KeyCode.A && k <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
            if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return (char)('0' + (k - KeyCode.Keypad0));
            if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
            if (k == KeyCode.Backspace) return '\b';
            if (k >= KeyCode.Space && k < KeyCode.Delete) return (char)(int)k;
            return '\0';
        }

        internal static List<KeyCode> KeysDownThisFrame() => downs.Where(k => k < KeyCode.Mouse0).ToList();

        internal static void EndFrame()
        {
            downs.Clear(); ups.Clear(); typed = ""; mouseMove = Vector2.zero; scroll = 0f;
            foreach (var k in releaseNext) if (held.Remove(k)) ups.Add(k);
            releaseNext.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); downs.Clear(); ups.Clear(); releaseNext.Clear(); typed = ""; mouseMove = Vector2.zero;
            scroll = 0f; mousePosition = Vector3.zero; Hovered = null;
        }

        // ---- script side ----
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downs.Contains(key);
        public static bool GetKeyUp(KeyCode key) => ups.Contains(key);
        public static bool GetKeyDown(string name) => Named(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Named(name, out var k) && GetKeyUp(k);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; set; }
        public static string inputString => typed;

        static readonly Dictionary<string, KeyCode> names = BuildNames();
        static Dictionary<string, KeyCode> BuildNames()
        {
            var d = new Dictionary<string, KeyCode>();
            for (var k = KeyCode.A; k <= KeyCode.Z; k++) d[((char)('a' + (k - KeyCode.A))).ToString()] = k;
            for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
            for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
            for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
            foreach (var (n, k) in new[] {
                ("up", KeyCode.UpArrow), ("down", KeyCode.DownArrow), ("left", KeyCode.LeftArrow), ("right", KeyCode.RightArrow),
                ("right shift", KeyCode.RightShift), ("left shift", KeyCode.LeftShift), ("right ctrl", KeyCode.RightControl), ("left ctrl", KeyCode.LeftControl),
                ("right alt", KeyCode.RightAlt), ("left alt", KeyCode.LeftAlt), ("right cmd", KeyCode.RightCommand), ("left cmd", KeyCode.LeftCommand),
                ("backspace", KeyCode.Backspace), ("tab", KeyCode.Tab), ("return", KeyCode.Return), ("escape", KeyCode.Escape), ("space", KeyCode.Space),
                ("delete", KeyCode.Delete), ("enter", KeyCode.KeypadEnter), ("insert", KeyCode.Insert), ("home", KeyCode.Home), ("end", KeyCode.End),
                ("page up", KeyCode.PageUp), ("page down", KeyCode.PageDown), ("[.]", KeyCode.KeypadPeriod), ("[/]", KeyCode.KeypadDivide),
                ("[*]", KeyCode.KeypadMultiply), ("[-]", KeyCode.KeypadMinus), ("[+]", KeyCode.KeypadPlus), ("equals", KeyCode.KeypadEquals),
                ("`", KeyCode.BackQuote), ("-", KeyCode.Minus), ("=", KeyCode.Equals), ("[", KeyCode.LeftBracket), ("]", KeyCode.RightBracket),
                ("\\", KeyCode.Backslash), (";", KeyCode.Semicolon), ("'", KeyCode.Quote), (",", KeyCode.Comma), (".", KeyCode.Period), ("/", KeyCode.Slash),
                ("numlock", KeyCode.Numlock), ("caps lock", KeyCode.CapsLock), ("scroll lock", KeyCode.ScrollLock), ("pause", KeyCode.Pause),
                ("clear", KeyCode.Clear), ("help", KeyCode.Help), ("print screen", KeyCode.Print), ("sys req", KeyCode.SysReq), ("break", KeyCode.Break), ("menu", KeyCode.Menu) })
                d[n] = k;
            return d;
        }
        static bool Named(string name, out KeyCode key)
        {
            if (name != null && names.TryGetValue(name, out key)) return true;
            key = KeyCode.None;
            // An unknown key name is logged once per name and reads as not pressed, while Unity
            // throws an ArgumentException for it.
            if (warned.Add("key:" + name)) Debug.LogError("Input Key named: " + name + " is unknown");
            return false;
        }

        // ---- axes and buttons (the default input manager's) ----
        static float Pair(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2) =>
            ((GetKey(pos1) || GetKey(pos2)) ? 1f : 0f) - ((GetKey(neg1) || GetKey(neg2)) ? 1f : 0f);
        /// <summary>
        /// Horizontal and Vertical jump straight to -1, 0 or 1, as Unity's GetAxisRaw does, while
        /// Unity's GetAxis eases toward those values by the axis sensitivity and gravity. Mouse X
        /// and Mouse Y give the raw delta, without the axis sensitivity Unity applies.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseMove.x;
                case "Mouse Y": return mouseMove.y;
                case "Mouse ScrollWheel": return scroll;
            }
            // Any other name is read as a button, so an axis that is not set up gives 0 and logs a
            // button error instead of throwing as Unity does.
            var keys = ButtonKeys(axisName);
            return keys != null && keys.Any(GetKey) ? 1f : 0f;
        }
        static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Up": return new[] { KeyCode.UpArrow };
                case "Down": return new[] { KeyCode.DownArrow };
                case "Horizontal": return new[] { KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow };
                case "Vertical": return new[] { KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow };
            }
            // An unknown button is logged once per name and reads as never pressed, while Unity
            // throws an ArgumentException saying the button is not set up.
            if (warned.Add("button:" + name)) Debug.LogError("Input Button " + name + " is not setup.");
            return null;
        }
        public static bool GetButton(string buttonName) => ButtonKeys(buttonName)?.Any(GetKey) == true;
        public static bool GetButtonUp(string buttonName) => ButtonKeys(buttonName)?.Any(GetKeyUp) == true;
    }
}
