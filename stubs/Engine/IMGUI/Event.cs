// Stand-in for UnityEngine.Event and EventType: Event.current carries, during the OnGUI pass, the
// first key pressed this frame (KeyDown, keyCode, character; Return and KeypadEnter give '\n'),
// otherwise a Repaint event; mouse position is the stand-in mouse in GUI coordinates (y down).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { KeyDown = 4, Repaint = 7 }

    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type = EventType.Repaint;
        public KeyCode keyCode = KeyCode.None;
        public char character;
        public int button;
        Vector2 mouse;
        public bool shift, control;

        /// <summary>In GUI coordinates: the screen position mapped through the inverse of GUI.matrix, as Unity does.</summary>
        public Vector2 mousePosition { get => GUI.matrix.isIdentity ? mouse : (Vector2)GUI.matrix.inverse.MultiplyPoint3x4(mouse); set => mouse = value; }

        internal static void BeginFrame()
        {
            var e = new Event();
            Vector3 m = Input.mousePosition;
            e.mouse = new Vector2(m.x, Screen.height - m.y);
            e.button = Input.GetMouseButton(1) ? 1 : Input.GetMouseButton(2) ? 2 : 0;
            e.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            e.control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            foreach (KeyCode k in Input.KeysDownThisFrame())
            {
                if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) continue;
                e.type = EventType.KeyDown;
                e.keyCode = k;
                e.character = CharOf(k, e.shift);
                break;
            }
            current = e;
        }

        static char CharOf(KeyCode k, bool shift)
        {
            if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
            if (k == KeyCode.Space) return ' ';
            if (k == KeyCode.Tab) return '\t';
            if (k >= KeyCode.A && k <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
            if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return (char)('0' + (k - KeyCode.Keypad0));
            return '\0';
        }
    }
}
