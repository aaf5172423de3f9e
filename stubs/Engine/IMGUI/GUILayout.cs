// Stand-in for UnityEngine.GUILayout, GUILayoutOption and GUILayoutUtility: automatic layout done
// plainly (controls stacked down a vertical group or along a horizontal one, 20 high unless sized),
// so recorded controls get sensible rects; the controls themselves are GUI's.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly bool isWidth;
        internal readonly float value;
        internal GUILayoutOption(bool isWidth, float value) { this.isWidth = isWidth; this.value = value; }
    }

    public static class GUILayoutUtility
    {
        internal static Rect lastRect;
        public static Rect GetLastRect() => lastRect;
    }

    public static class GUILayout
    {
        const float Gap = 4f, DefaultHeight = 20f, DefaultWidth = 100f;

        internal sealed class Group
        {
            public float ox, oy, width, x, y, extent;
            public bool horizontal, isArea;
        }

        static readonly Stack<Group> groups = new Stack<Group>();
        static Group Top => groups.Count > 0 ? groups.Peek() : ResetFrame();

        internal static Group ResetFrame()
        {
            groups.Clear();
            var g = new Group { width = Screen.width, isArea = true };
            groups.Push(g);
            return g;
        }

        /// <summary>Absolute origin of the innermost GUI group, area or window (GUI rects are relative to it).</summary>
        internal static Vector2 Origin { get { var a = AreaOf(Top); return new Vector2(a.ox, a.oy); } }

        internal static void PushArea(Rect r)
        {
            var t = Top;
            groups.Push(new Group { ox = t.ox + r.x, oy = t.oy + r.y, width = r.width, isArea = true });
        }
        internal static void PopArea() { if (groups.Count > 1) groups.Pop(); }

        /// <summary>Rect (relative to the innermost GUI group) for the next layout control.</summary>
        static Rect Next(GUILayoutOption[] options, float defaultWidth = -1f)
        {
            var t = Top;
            float w = defaultWidth >= 0 ? defaultWidth : (t.horizontal ? DefaultWidth : t.width), h = DefaultHeight;
            if (options != null)
                foreach (var o in options) { if (o == null) continue; if (o.isWidth) w = o.value; else h = o.value; }
            var area = AreaOf(t);
            var r = new Rect(t.ox - area.ox + t.x, t.oy - area.oy + t.y, w, h);
            Advance(t, w, h);
            return r;
        }
        static Group AreaOf(Group g) { foreach (var x in groups) if (x.isArea) return x; return g; }
        static void Advance(Group t, float w, float h)
        {
            if (t.horizontal) { t.x += w + Gap; if (h > t.extent) t.extent = h; }
            else { t.y += h + Gap; if (w > t.extent) t.extent = w; }
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption(true, width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption(false, height);

        public static void Space(float pixels) { var t = Top; if (t.horizontal) t.x += pixels; else t.y += pixels; }

        /// <summary>
        /// The options are ignored, so the row's size comes only from its contents; Unity applies
        /// width and height options to the group.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) => BeginLine(true);
        public static void EndHorizontal() => EndLine();
        static void BeginLine(bool horizontal)
        {
            var t = Top;
            groups.Push(new Group { ox = t.ox + t.x, oy = t.oy + t.y, width = t.horizontal ? DefaultWidth : t.width - t.x, horizontal = horizontal });
        }
        static void EndLine()
        {
            if (groups.Count <= 1 || groups.Peek().isArea) return;
            var g = groups.Pop();
            float w = g.horizontal ? g.x : g.extent, h = g.horizontal ? g.extent : g.y;
            Advance(Top, w, h);
        }

        public static void BeginArea(Rect screenRect) => GUI.BeginGroup(screenRect);
        public static void EndArea() => GUI.EndGroup();

        /// <summary>
        /// This gives back the position it was given, with no clipping or scrolling, whereas Unity
        /// returns the position as moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { BeginLine(false); return scrollPosition; }
        public static void EndScrollView() => EndLine();

        public static void Label(string text, params GUILayoutOption[] options) => GUI.Label(Next(options), text);

        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(Next(options), text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(Next(options), text);
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(Next(options), image);
    }
}
