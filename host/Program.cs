// The start: builds the scenes, runs frames in real time (about 30 a second) and carries out the
// player's commands read from standard input, one a line, each after the previous has finished.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Build(args.Length > 0 && int.TryParse(args[0], out int level) ? level : Scenes.IntroLevel);
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "stdin" };
            reader.Start();

            // Frames run while no command is waiting; at the end of the input, end as `quit` does.
            while (!EngineLoop.QuitRequested)
            {
                if (lines.TryTake(out var line))
                {
                    if (!Commands.Execute(line)) break;
                }
                else if (lines.IsCompleted) { Commands.Execute("quit"); break; }
                else Commands.Frame();
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }
    }

    /// <summary>The player's commands (see README.md): wait, key, hold, release, type, click, mouse, scroll,
    /// hover, gui, touch, screen, quit. Tests can run them after building the scenes.</summary>
    public static class Commands
    {
        public const float FrameTime = 1f / 30f;
        /// <summary>Where `screen` and the command messages go.</summary>
        public static TextWriter Output = Console.Out;

        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;

        /// <summary>Runs one frame (1/30 s), waiting for its time.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            nextFrameAt = Math.Max(nextFrameAt, now) + FrameTime;
            EngineLoop.Step(FrameTime);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !EngineLoop.QuitRequested; i++) Frame();
        }

        /// <summary>Does <paramref name="action"/> at the start of the next frame (as the engine delivers
        /// input, so Destroy and LoadLevel it causes happen at that frame's end), then runs the frame.</summary>
        public static void InFrame(Action action)
        {
            EngineLoop.Post(action);
            Frame();
        }

        /// <summary>Lets <paramref name="seconds"/> of frames run.</summary>
        public static void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        /// <summary>Runs every command and returns at the end (or at `quit`), without ending the program.</summary>
        public static void Run(IEnumerable<string> lines)
        {
            foreach (var line in lines)
                if (!Execute(line) || EngineLoop.QuitRequested) return;
        }

        /// <summary>Carries out one command line; false once the player quits.</summary>
        public static bool Execute(string line)
        {
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            line = line.Trim();
            if (line.Length == 0) return true;
            string cmd = Word(ref line);
            switch (cmd.ToLowerInvariant())
            {
                case "wait":
                    if (float.TryParse(line, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) Wait(s);
                    else Say("wait: seconds expected");
                    return true;
                case "key":
                    if (Key(line, out var k)) { Input.Press(k); Frames(2); }
                    return true;
                case "hold":
                    if (Key(line, out k)) { Input.Hold(k); Frame(); }
                    return true;
                case "release":
                    if (Key(line, out k)) { Input.Release(k); Frame(); }
                    return true;
                case "type":
                    {
                        string name = Word(ref line);
                        Type(name, line);
                        return true;
                    }
                case "click":
                    Click(line);
                    return true;
                case "mouse":
                    {
                        var d = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (d.Length == 2 && float.TryParse(d[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dx)
                            && float.TryParse(d[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float dy))
                            InFrame(() => Input.MoveMouse(dx, dy));
                        else Say("mouse: DX DY expected");
                        return true;
                    }
                case "scroll":
                    if (float.TryParse(line, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float turn)) InFrame(() => Input.Scroll(turn));
                    else Say("scroll: amount expected");
                    return true;
                case "hover":
                    {
                        var g = line.Trim().Length == 0 ? null : Find<Collider>(line.Trim());
                        if (g == null && line.Trim().Length > 0) Say("hover: no active object named " + line.Trim());
                        else Hover(g);
                        return true;
                    }
                case "gui":
                    GUI.ClickNext(line);
                    Frame();
                    return true;
                case "touch":
                    {
                        // Names may hold spaces (a player's parts end in its name): split where both name objects.
                        line = line.Trim();
                        string a = Word(ref line);
                        for (int sp = line.IndexOf(' '); sp >= 0 && (Find<Collider>(a) == null || Find<Collider>(line.Trim()) == null); sp = line.IndexOf(' '))
                        {
                            a += " " + line.Substring(0, sp);
                            line = line.Substring(sp + 1);
                        }
                        Touch(a, line.Trim());
                        return true;
                    }
                case "screen":
                    Output.Write(Screen());
                    Output.Flush();
                    return true;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    Say("unknown command: " + cmd);
                    return true;
            }
        }

        static string Word(ref string rest)
        {
            rest = rest.TrimStart();
            int sp = rest.IndexOfAny(new[] { ' ', '\t' });
            string w = sp < 0 ? rest : rest.Substring(0, sp);
            rest = sp < 0 ? "" : rest.Substring(sp + 1);
            return w;
        }

        static void Say(string message) { Output.WriteLine(message); Output.Flush(); }

        static bool Key(string name, out KeyCode key)
        {
            name = name.Trim();
            if (Enum.TryParse(name, true, out key)) return true;
            Say("unknown key: " + name);
            return false;
        }

        /// <summary>The active scene object named <paramref name="name"/>, preferring one with <typeparamref name="T"/>.</summary>
        public static GameObject Find<T>(string name) where T : Component
        {
            var all = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToList();
            return all.FirstOrDefault(g => g.GetComponent<T>() != null) ?? all.FirstOrDefault();
        }

        /// <summary>Types <paramref name="text"/> into the NGUI input on the object named <paramref name="name"/>,
        /// or into the IMGUI text field so labelled on the next frame.</summary>
        public static void Type(string name, string text)
        {
            InFrame(() =>
            {
                var g = Find<UIInput>(name);
                var input = g != null ? g.GetComponent<UIInput>() : null;
                if (input != null) input.value = text;
                else GUI.TypeInto(name, text);
            });
        }

        /// <summary>The pointer rests over <paramref name="g"/>, at its place on the main camera's screen (null: over
        /// nothing, at the screen's corner).</summary>
        public static void Hover(GameObject g)
        {
            Input.Hovered = g;
            Input.mousePosition = g != null && Camera.main != null ? Camera.main.WorldToScreenPoint(g.transform.position) : Vector3.zero;
            Frame();
        }

        /// <summary>Clicks the object named <paramref name="name"/>: the NGUI click (OnPress, OnClick,
        /// so a UIButton runs its onClick delegates), then OnMouseDown and OnMouseUpAsButton.
        /// While Mouse1 is held (`hold Mouse1`) the click is a right click.</summary>
        public static void Click(string name)
        {
            name = name.Trim();
            InFrame(() =>
            {
                var g = Find<UIButton>(name);
                if (g == null) { Say("click: no active object named " + name); return; }
                UICamera.Click(g, Input.GetMouseButton(1) ? -2 : -1);   // with Mouse1 held: a right click
                if (g != null && g.GetComponent<UIButton>() == null)
                {
                    g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                    if (g != null) g.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                }
            });
        }

        /// <summary><paramref name="a"/> enters <paramref name="b"/>'s trigger: OnTriggerEnter on both, each with the other's Collider;
        /// when both have a solid collider too, they also collide: OnCollisionEnter on both (and OnControllerColliderHit
        /// on a character <paramref name="a"/>).</summary>
        public static void Touch(string a, string b)
        {
            InFrame(() =>
            {
                var ga = Find<Collider>(a);
                var gb = Find<Collider>(b);
                if (ga == null || gb == null) { Say("touch: no active object named " + (ga == null ? a : b)); return; }
                gb.SendMessage("OnTriggerEnter", ga.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                ga.SendMessage("OnTriggerEnter", gb.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                if (ga != null && gb != null && ga.GetComponents<Collider>().Any(c => !c.isTrigger) && gb.GetComponents<Collider>().Any(c => !c.isTrigger))
                {
                    gb.SendMessage("OnCollisionEnter", new Collision { gameObject = ga }, SendMessageOptions.DontRequireReceiver);
                    if (ga != null && gb != null) ga.SendMessage("OnCollisionEnter", new Collision { gameObject = gb }, SendMessageOptions.DontRequireReceiver);
                }
                // A character walking into a solid collider hits it.
                var solid = gb != null ? gb.GetComponent<Collider>() : null;
                if (ga != null && gb != null && ga.GetComponent<CharacterController>() != null && solid != null && !solid.isTrigger)
                    ga.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = solid }, SendMessageOptions.DontRequireReceiver);
            });
        }

        /// <summary>What is shown: the active NGUI widgets of active objects (label texts, input
        /// values, buttons by name) and the IMGUI controls of the last frame.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("--- screen: level " + Application.loadedLevel + " " + Application.loadedLevelName);
            var roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
            foreach (var r in roots) Widgets(r, sb);
            foreach (var c in GUI.LastFrameControls)
                if (!string.IsNullOrEmpty(c.Text)) sb.AppendLine("gui " + c.Kind + ": " + c.Text.Replace("\n", "\\n"));
            sb.AppendLine("---");
            return sb.ToString();
        }

        static void Widgets(Transform t, StringBuilder sb)
        {
            var g = t.gameObject;
            if (!g.activeInHierarchy) return;
            var input = g.GetComponent<UIInput>();
            if (input != null && input.enabled)
            {
                string v = input.value;
                if (g.name.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0) v = new string('*', v.Length);
                sb.AppendLine("input " + g.name + ": " + v);
            }
            else
            {
                var label = g.GetComponent<UILabel>();
                if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
                    sb.AppendLine("label " + g.name + ": " + label.text.Replace("\n", "\\n"));
            }
            var button = g.GetComponent<UIButton>();
            if (button != null && button.enabled && button.onClick.Count > 0) sb.AppendLine("button " + g.name);
            foreach (Transform c in t) Widgets(c, sb);
        }
    }
}
