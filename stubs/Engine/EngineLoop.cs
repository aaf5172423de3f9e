// Stand-in for Unity's player loop and scene: the host steps frames, registers levels and builds prefabs here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // ---- scene state ----
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<int, (string name, Action build)> levels = new Dictionary<int, (string, Action)>();
        static int pendingLevel = -1;
        static float fixedAccumulator;
        internal static bool inStep;

        /// <summary>Exceptions thrown by scripts during messages and coroutines (they are logged and the loop goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        /// <summary>Runs once per fixed step, after FixedUpdate (for physics stand-ins).</summary>
        internal static event Action FixedStepHook;
        /// <summary>Runs once per frame after Update and before coroutines (for animation/agent stand-ins).</summary>
        internal static event Action FrameHook;
        internal static event Action ResetHook;

        public static void RegisterLevel(int index, string name, Action build) => levels[index] = (name, build);
        internal static string LevelName(int index) => levels.TryGetValue(index, out var l) ? l.name : "";

        public static void Post(Action action) { if (action != null) posted.Enqueue(action); }
        /// <summary>How many times Reset has run, so work begun before a Reset can drop what it posts after it.</summary>
        public static int Resets { get; private set; }

        public static GameObject NewPrefab(string name) => new GameObject(name, false);

        internal static void ReportException(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- frames ----
        public static void Step(float dt)
        {
            inStep = true;
            try
            {
                while (posted.TryDequeue(out var a)) { try { a(); } catch (Exception e) { ReportException(e); } }
                Time.Advance(dt);
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                int steps = 0;
                while (fixedAccumulator >= Time.fixedDeltaTime && steps < 8)
                {
                    fixedAccumulator -= Time.fixedDeltaTime; steps++;
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        Broadcast("FixedUpdate");
                        FixedStepHook?.Invoke();
                        Coroutines.Run(3);
                    }
                    finally { Time.inFixed = false; }
                }
                // At most 8 fixed steps run in one frame, and any time still left over is dropped;
                // Unity instead limits the catch-up with Time.maximumDeltaTime.
                if (steps == 8) fixedAccumulator = 0f;
                RunStarts();
                MouseEvents();
                Broadcast("Update");
                FrameHook?.Invoke();
                RunInvokes();
                Coroutines.Run(0);
                Broadcast("LateUpdate");
                GUI.BeginFrame();
                // OnGUI is sent once per frame here; Unity calls it once per GUI event, so at
                // least for Layout and Repaint in each frame.
                Broadcast("OnGUI");
                GUI.EndFrame();
                Coroutines.Run(2);
                RunDestroys();
                if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; DoLoadLevel(l); }
                Input.EndFrame();
                behaviours.RemoveAll(b => b.destroyed);
                sceneObjects.RemoveAll(g => g.destroyed);
            }
            finally { inStep = false; }
        }

        static GameObject mouseOver, mousePressed;

        /// <summary>The pointer's messages to the object it rests over (Input.Hovered): OnMouseEnter, OnMouseOver each
        /// frame, OnMouseExit when it leaves; with the left button, OnMouseDown, OnMouseDrag while held, OnMouseUp
        /// (and OnMouseUpAsButton when let go over the same object).</summary>
        static void MouseEvents()
        {
            // The object under the pointer is whatever the host put in Input.Hovered; Unity finds
            // it by a raycast from the camera against colliders, so this stub needs no collider or
            // camera.
            GameObject now = Input.Hovered != null && Input.Hovered.activeInHierarchy ? Input.Hovered : null;
            if (mouseOver != now)
            {
                if (mouseOver != null) mouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                mouseOver = now;
                if (now != null) now.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            if (mouseOver != null) mouseOver.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (mouseOver != null && Input.GetMouseButtonDown(0))
            {
                mousePressed = mouseOver;
                mousePressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (mousePressed != null && Input.GetMouseButton(0)) mousePressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            else if (mousePressed != null)
            {
                var up = mousePressed;
                mousePressed = null;
                up.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (up == mouseOver) up.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = behaviours.Where(b => !b.started && b.awoken && !b.destroyed && b.enabledFlag && b.go.activeInHierarchy).ToList();
                if (todo.Count == 0) return;
                foreach (var b in todo)
                {
                    if (b.started || b.destroyed || !b.enabledFlag || !b.go.activeInHierarchy) continue;
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            // Behaviours get each message in the order they joined the list; Unity promises no
            // order between scripts unless one is set in Script Execution Order.
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabledFlag && b.go.activeInHierarchy && Messages.Has(b.GetType(), message))
                    Messages.Send(b, message);
        }

        /// <summary>Sends a message to every live, active behaviour in the scene (enabled or not).</summary>
        internal static void SendToAll(string message, object arg, bool hasArg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy && Messages.Has(b.GetType(), message))
                    Messages.Send(b, message, arg, hasArg);
        }

        // ---- objects and components ----
        internal static void RegisterObject(GameObject g) => sceneObjects.Add(g);
        internal static IEnumerable<GameObject> LiveObjects() => sceneObjects.Where(g => !g.destroyed);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return LiveObjects().Where(g => g.activeInHierarchy).ToList();
            if (typeof(Component).IsAssignableFrom(type))
                return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                    .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
            return Enumerable.Empty<Object>();
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.go.inScene) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c.go.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Messages.Send(c, "Awake");
                else c.EngineAwake();
            }
            if (c is Behaviour b && b.enabledFlag && !c.enableSent && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enableSent = true;
                if (c is MonoBehaviour) Messages.Send(c, "OnEnable");
            }
        }
        static void Deactivate(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            if (c is MonoBehaviour) Messages.Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.inScene || !b.go.activeInHierarchy || b.destroyed) return;
            if (b.enabledFlag) Activate(b); else Deactivate(b);
        }

        internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
        {
            if (!root.inScene) return;
            var objs = new List<GameObject>();
            void Walk(GameObject g, bool isRoot)
            {
                if (!isRoot && !g.activeSelfFlag) return;
                objs.Add(g);
                foreach (var t in g.transform.children.ToArray()) Walk(t.gameObject, false);
            }
            Walk(root, true);
            foreach (var g in objs)
            {
                if (g.destroyed) continue;
                if (!nowActive) Coroutines.StopAll(g);
                foreach (var c in g.components.ToArray())
                {
                    if (nowActive) { if (g.activeInHierarchy) Activate(c); }
                    else Deactivate(c);
                }
            }
        }

        // Turns a tree that was made in the scene into prefab objects (no messages, not found).
        internal static void MakePrefabTree(GameObject root)
        {
            foreach (var g in root.SelfAndDescendants(true).ToList())
            {
                g.inScene = false;
                sceneObjects.Remove(g);
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            }
        }

        // Puts a freshly cloned tree into the scene and activates it.
        internal static void AddTreeToScene(GameObject root)
        {
            var all = root.SelfAndDescendants(true).ToList();
            foreach (var g in all)
            {
                g.inScene = true;
                sceneObjects.Add(g);
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (var g in all)
                if (g.activeInHierarchy && !g.destroyed)
                    foreach (var c in g.components.ToArray()) Activate(c);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            obj.destroyQueued = true;
            destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.SelfAndDescendants(true).ToList();
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (!c.destroyed) Deactivate(c);
                foreach (var x in all)
                {
                    Coroutines.StopAll(x);
                    foreach (var c in x.components.ToArray())
                    {
                        if (c.destroyed) continue;
                        if (c.awoken && c is MonoBehaviour) Messages.Send(c, "OnDestroy");
                        else if (c.awoken) c.EngineDestroy();
                        if (c is MonoBehaviour mb) CancelInvokes(mb, null);
                        c.destroyed = true;
                    }
                }
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                foreach (var x in all) x.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c.go != null && c.go.inScene)
                {
                    Deactivate(c);
                    if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); CancelInvokes(mb, null); }
                    if (c.awoken && c is MonoBehaviour) Messages.Send(c, "OnDestroy");
                    else if (c.awoken) c.EngineDestroy();
                }
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- invoke ----
        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public float at, rate; public bool dead; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) =>
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, rate = rate });
        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (var e in invokes) if (e.mb == (object)mb && (name == null || e.name == name)) e.dead = true;
            invokes.RemoveAll(e => e.dead);
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (e.dead) continue;
                if (e.mb.destroyed) { e.dead = true; continue; }
                if (Time.time < e.at || !e.mb.go.activeInHierarchy) continue;
                if (e.rate > 0f) e.at += e.rate; else if (e.rate == 0f) e.at = Time.time; else e.dead = true;
                Messages.Send(e.mb, e.name);
            }
            invokes.RemoveAll(e => e.dead);
        }

        // ---- levels ----
        internal static void LoadLevel(int index)
        {
            if (!levels.ContainsKey(index)) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            // Unity finishes a LoadLevel in the next frame; here a call made during Step loads at
            // the end of that step, after its destroys, and a call made outside a step loads at
            // once.
            if (inStep || Application.isLoadingLevel) pendingLevel = index; else DoLoadLevel(index);
        }
        static void DoLoadLevel(int index)
        {
            foreach (var g in LiveObjects().Where(g => g.transform.parentT == null && !g.keepOnLoad).ToList()) DestroyNow(g);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            sceneObjects.RemoveAll(g => g.destroyed);
            Application.loadedLevelValue = index;
            Time.levelLoadTime = Time.now;
            Application.isLoadingLevel = true;
            try { levels[index].build?.Invoke(); }
            catch (Exception e) { ReportException(e); }
            finally { Application.isLoadingLevel = false; }
            // The load ends the frame: what the new scene's Awakes destroyed is gone before its messages.
            RunDestroys();
            SendToAll("OnLevelWasLoaded", index, true);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            // Unity ends the application here; this stub only raises the flag and sends
            // OnApplicationQuit, once until the next Reset, and leaves it to the host to stop
            // stepping.
            QuitRequested = true;
            SendToAll("OnApplicationQuit", null, false);
        }

        // ---- tests ----
        public static void Reset()
        {
            foreach (var g in LiveObjects().Where(g => g.transform.parentT == null).ToList())
                try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
            sceneObjects.Clear(); behaviours.Clear(); destroyQueue.Clear(); invokes.Clear();
            Coroutines.Clear();
            while (posted.TryDequeue(out _)) { }
            levels.Clear();
            pendingLevel = -1; fixedAccumulator = 0f;
            QuitRequested = false;
            Application.loadedLevelValue = 0;
            Time.Reset();
            Input.Reset();
            mouseOver = mousePressed = null;
            Resources.Clear();
            PlayerPrefs.Reset();
            lock (Exceptions) Exceptions.Clear();
            Resets++;
            ResetHook?.Invoke();
        }

        // ---- types by name ----
        internal static bool TypeNameMatches(Type t, string name) => t.Name == name || t.FullName == name;
    }
}
