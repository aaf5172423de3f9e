// Stand-in for UnityEngine.GUI (immediate-mode GUI): nothing is drawn; each OnGUI pass records the
// controls it draws (kind, text, rect) and the host can click a captioned button or type into a
// text field for the next pass (ClickNext, TypeInto).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0 }

    public static class GUI
    {
        /// <summary>One control drawn during an OnGUI pass; Rect is in screen (GUI) coordinates, before GUI.matrix.</summary>
        public sealed class Control
        {
            public string Kind;
            public string Text;
            public Rect Rect;
            public Control(string kind, string text, Rect rect) { Kind = kind; Text = text; Rect = rect; }
            public override string ToString() => Kind + " \"" + Text + "\" " + Rect;
        }

        public delegate void WindowFunction(int id);

        static GUI() { EngineLoop.ResetHook += Reset; }
        static void Reset()
        {
            lock (pendingClicks) { pendingClicks.Clear(); pendingTyping.Clear(); }
            frameClicks.Clear(); frameTyping.Clear();
            LastFrameControls = new List<Control>(); current = new List<Control>();
            skinValue = null; focusedControl = ""; depth = 0; tooltip = "";
        }

        /// <summary>The controls drawn during the last finished frame.</summary>
        public static List<Control> LastFrameControls = new List<Control>();
        static List<Control> current = new List<Control>();

        static readonly List<string> pendingClicks = new List<string>();
        static readonly List<string> frameClicks = new List<string>();
        static readonly List<KeyValuePair<string, string>> pendingTyping = new List<KeyValuePair<string, string>>();
        static readonly List<KeyValuePair<string, string>> frameTyping = new List<KeyValuePair<string, string>>();
        static string nextControlName, focusedControl = "", lastLabel;

        /// <summary>On the next OnGUI pass, the first Button/RepeatButton/Toggle captioned so is clicked.</summary>
        public static void ClickNext(string caption) { lock (pendingClicks) pendingClicks.Add(caption ?? ""); }

        /// <summary>On the next OnGUI pass, the first TextField/PasswordField/TextArea named, valued or
        /// labelled (by the Label drawn just before it) <paramref name="label"/> returns <paramref name="text"/>.</summary>
        public static void TypeInto(string label, string text) { lock (pendingClicks) pendingTyping.Add(new KeyValuePair<string, string>(label ?? "", text ?? "")); }

        internal static void BeginFrame()
        {
            current = new List<Control>();
            lock (pendingClicks)
            {
                frameClicks.Clear(); frameClicks.AddRange(pendingClicks); pendingClicks.Clear();
                frameTyping.Clear(); frameTyping.AddRange(pendingTyping); pendingTyping.Clear();
            }
            nextControlName = null; lastLabel = null;
            GUILayout.ResetFrame();
            matrix = Matrix4x4.identity;
            color = backgroundColor = contentColor = Color.white;
            enabled = true; changed = false;
            Event.BeginFrame();
        }

        internal static void EndFrame()
        {
            foreach (var c in frameClicks) Console.WriteLine("gui: no button or toggle captioned \"" + c + "\" was drawn");
            foreach (var t in frameTyping) Console.WriteLine("gui: no text field labelled \"" + t.Key + "\" was drawn");
            frameClicks.Clear(); frameTyping.Clear();
            LastFrameControls = current;
            current = new List<Control>();
        }

        // ---- state ----
        static GUISkin skinValue;
        public static GUISkin skin { get => skinValue ??= new GUISkin(); set => skinValue = value; }
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static int depth;
        public static bool enabled = true;
        public static bool changed;
        public static string tooltip = "";
        public static Matrix4x4 matrix = Matrix4x4.identity;

        /// <summary>
        /// Only the name is stored. Typing reaches a field through TypeInto whether or not it has
        /// focus, unlike Unity, where key input goes to the focused control.
        /// </summary>
        public static void FocusControl(string name) => focusedControl = name ?? "";

        // ---- recording and host actions ----
        internal static void Record(string kind, string text, Rect rect)
        {
            Vector2 o = GUILayout.Origin;
            current.Add(new Control(kind, text ?? "", new Rect(rect.x + o.x, rect.y + o.y, rect.width, rect.height)));
            GUILayoutUtility.lastRect = rect;
            if (kind == "Label") lastLabel = text; else if (kind != "Box" && kind != "Texture") lastLabel = null;
            nextControlName = null;
        }

        internal static bool Clicked(string kind, string caption, Rect rect)
        {
            string label = lastLabel;
            Record(kind, caption, rect);
            int i = frameClicks.IndexOf(caption ?? "");
            if (i < 0 && string.IsNullOrEmpty(caption) && label != null) i = frameClicks.IndexOf(label);
            if (i < 0 || !enabled) return false;
            frameClicks.RemoveAt(i);
            changed = true;
            return true;
        }

        internal static string Typed(string kind, string value, Rect rect)
        {
            string name = nextControlName, label = lastLabel;
            for (int i = 0; i < frameTyping.Count; i++)
            {
                string key = frameTyping[i].Key;
                if ((name != null && key == name) || key == (value ?? "") || (label != null && key == label))
                {
                    value = frameTyping[i].Value;
                    frameTyping.RemoveAt(i);
                    changed = true;
                    break;
                }
            }
            Record(kind, value, rect);
            return value;
        }

        static string TextOf(Texture t) => t == null ? "" : t.name;

        // ---- controls ----
        public static void Label(Rect position, string text) => Record("Label", text, position);
        public static void Label(Rect position, string text, GUIStyle style) => Record("Label", text, position);
        public static void Label(Rect position, Texture image) => Record("Label", TextOf(image), position);
        public static void Label(Rect position, Texture image, GUIStyle style) => Record("Label", TextOf(image), position);

        public static void Box(Rect position, string text) => Record("Box", text, position);
        public static void Box(Rect position, string text, GUIStyle style) => Record("Box", text, position);

        public static void DrawTexture(Rect position, Texture image) => Record("Texture", TextOf(image), position);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Record("Texture", TextOf(image), position);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => Record("Texture", TextOf(image), position);

        public static bool Button(Rect position, string text) => Clicked("Button", text, position);
        public static bool Button(Rect position, string text, GUIStyle style) => Clicked("Button", text, position);
        public static bool Button(Rect position, Texture image) => Clicked("Button", TextOf(image), position);

        /// <summary>
        /// This returns true once for each matching ClickNext. Unity's RepeatButton returns true on
        /// every pass for as long as the mouse is held down on it.
        /// </summary>
        public static bool RepeatButton(Rect position, string text, GUIStyle style) => Clicked("RepeatButton", text, position);

        public static bool Toggle(Rect position, bool value, string text) => Clicked("Toggle", text, position) ? !value : value;

        public static string TextField(Rect position, string text) => Typed("TextField", text, position);
        public static string TextField(Rect position, string text, GUIStyle style) => Typed("TextField", text, position);
        public static string TextArea(Rect position, string text) => Typed("TextArea", text, position);
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) => Password(position, password, maskChar, maxLength);
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) => Password(position, password, maskChar, maxLength);

        static string Clip(string s, int maxLength) => s != null && maxLength > 0 && s.Length > maxLength ? s.Substring(0, maxLength) : s;
        static string Password(Rect position, string password, char mask, int maxLength)
        {
            string typed = Clip(Typed("PasswordField", password, position), maxLength);
            current[current.Count - 1].Text = new string(mask, typed?.Length ?? 0);
            return typed;
        }

        // ---- containers ----
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => DoWindow(id, clientRect, func, text);
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => DoWindow(id, clientRect, func, text);
        /// <summary>
        /// The window function runs at once in the current pass, where Unity runs window functions
        /// after the rest of the OnGUI code. The rect comes back unchanged because no window can be
        /// moved here.
        /// </summary>
        internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("Window", text, clientRect);
            GUILayout.PushArea(clientRect);
            func?.Invoke(id);
            GUILayout.PopArea();
            return clientRect;
        }
        /// <summary>
        /// This does nothing here, while in Unity it lets the mouse drag the window.
        /// </summary>
        public static void DragWindow() { }

        public static void BeginGroup(Rect position) => GUILayout.PushArea(position);
        public static void BeginGroup(Rect position, GUIStyle style) => GUILayout.PushArea(position);
        public static void EndGroup() => GUILayout.PopArea();
    }
}
