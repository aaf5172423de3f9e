// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorControllerParameter(Type),
// RuntimeAnimatorController and Avatar: the animator keeps the parameters its prefab declared
// (AddParameter) and a current state per layer ("Base Layer" first; AddLayer adds more). Once a
// frame it consumes the triggers set: each trigger enters the state of that name on the base layer,
// which plays for 1 s and then returns to the layer's default state ("Idle"). The prefab may declare
// what its clips carry: a curve that drives a parameter each frame (AddCurve) and events that call a
// function on the animator's object at a time into a base-layer state (AddEvent). No poses are
// computed: deltaPosition is zero. IsName compares ignoring case, since trigger and state names
// differ only in case.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type;
    }

    public struct AnimatorStateInfo
    {
        internal string shortName, fullName;
        internal float len;

        public float length => len;
        public bool IsName(string name) => name != null && (string.Equals(name, shortName, StringComparison.OrdinalIgnoreCase) || string.Equals(name, fullName, StringComparison.OrdinalIgnoreCase));
    }

    public class Animator : Behaviour
    {
        static Animator() { EngineLoop.FrameHook += StepAll; }

        sealed class Param { public AnimatorControllerParameterType type; public float f; public int i; public bool b; }
        sealed class StateDef { public string name; public float length; public bool loop; }
        sealed class Layer
        {
            public string name; public float weight;
            public string defaultState = "Idle";
            public StateDef current; public float enteredAt, eventsUpTo = -1f;
        }
        /// <summary>All mutable animator data in one object, copied on first use by a clone (Instantiate copies fields).</summary>
        sealed class Store
        {
            public Animator owner;
            public readonly List<string> order = new List<string>();
            public readonly Dictionary<string, Param> parameters = new Dictionary<string, Param>();
            public readonly List<Layer> layers = new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };
            public readonly List<string> firedTriggers = new List<string>();
            public readonly List<(string parameter, Func<Animator, float> value)> curves = new List<(string, Func<Animator, float>)>();
            public readonly List<(string state, float time, string function)> events = new List<(string, float, string)>();
            public Store Copy(Animator newOwner)
            {
                var s = new Store { owner = newOwner };
                s.order.AddRange(order);
                s.curves.AddRange(curves);
                s.events.AddRange(events);
                foreach (var kv in parameters) s.parameters[kv.Key] = new Param { type = kv.Value.type, f = kv.Value.f, i = kv.Value.i, b = kv.Value.b };
                s.layers.Clear();
                foreach (var l in layers)
                {
                    s.layers.Add(new Layer { name = l.name, weight = l.weight, defaultState = l.defaultState, current = l.current, enteredAt = l.enteredAt, eventsUpTo = l.eventsUpTo });
                }
                return s;
            }
        }

        Store store;
        Store OwnStore
        {
            get
            {
                if (store == null) store = new Store { owner = this };
                else if (!ReferenceEquals(store.owner, this)) store = store.Copy(this);
                return store;
            }
        }
        static readonly HashSet<string> warned = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        // ---- host: what the prefab's controller declares ----
        /// <summary>Declares a parameter, as the prefab's animator controller would.</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            var s = OwnStore;
            if (!s.parameters.ContainsKey(name)) s.order.Add(name);
            s.parameters[name] = new Param { type = type };
        }
        /// <summary>Adds a layer after the existing ones (the first is "Base Layer").</summary>
        public int AddLayer(string name) { OwnStore.layers.Add(new Layer { name = name, weight = 0f }); return OwnStore.layers.Count - 1; }
        /// <summary>A curve of the clips that sets the float <paramref name="parameter"/> every frame, from
        /// the animator's parameters and state.</summary>
        public void AddCurve(string parameter, Func<Animator, float> value) => OwnStore.curves.Add((parameter, value));
        /// <summary>An animation event: <paramref name="function"/> is sent to this object when the base-layer
        /// state <paramref name="state"/> has played <paramref name="time"/> seconds.</summary>
        public void AddEvent(string state, float time, string function) => OwnStore.events.Add((state, time, function));

        // ---- parameters ----
        public AnimatorControllerParameter[] parameters =>
            OwnStore.order.Select(n => { var p = OwnStore.parameters[n]; return new AnimatorControllerParameter { name = n, type = p.type }; }).ToArray();

        Param Find(string name, bool warn = true)
        {
            if (name != null && OwnStore.parameters.TryGetValue(name, out var p)) return p;
            if (warn) lock (warned) if (warned.Add(name ?? "")) Debug.LogWarning("Parameter '" + name + "' does not exist.");
            return null;
        }

        public bool GetBool(string name) { var p = Find(name); return p != null && p.b; }
        public void SetBool(string name, bool value) { var p = Find(name); if (p != null) p.b = value; }
        public float GetFloat(string name) { var p = Find(name); return p == null ? 0f : p.type == AnimatorControllerParameterType.Int ? p.i : p.f; }
        public void SetFloat(string name, float value) { var p = Find(name); if (p != null) p.f = value; }
        public int GetInteger(string name) { var p = Find(name); return p == null ? 0 : p.type == AnimatorControllerParameterType.Float ? (int)p.f : p.i; }
        public void SetInteger(string name, int value) { var p = Find(name); if (p != null) p.i = value; }
        public void SetTrigger(string name) { var p = Find(name); if (p != null) p.b = true; }

        // ---- layers and states ----
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0 && layerIndex < OwnStore.layers.Count) OwnStore.layers[layerIndex].weight = weight; }

        StateDef DefOf(Layer l, string name)
        {
            bool isDefault = string.Equals(name, l.defaultState, StringComparison.OrdinalIgnoreCase);
            return new StateDef { name = name, length = 1f, loop = isDefault };
        }
        StateDef Current(Layer l) => l.current ??= DefOf(l, l.defaultState);
        void Enter(Layer l, string stateName, float normalizedTime)
        {
            string shortName = stateName;
            int dot = stateName.LastIndexOf('.');
            if (dot >= 0 && stateName.Substring(0, dot) == l.name) shortName = stateName.Substring(dot + 1);
            l.current = DefOf(l, shortName);
            l.eventsUpTo = -1f;
            l.enteredAt = Time.time - Math.Max(0f, normalizedTime) * l.current.length / Math.Max(0.0001f, Math.Abs(speed));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= OwnStore.layers.Count) { Debug.LogWarning("Invalid Layer Index '" + layerIndex + "'"); return default; }
            var l = OwnStore.layers[layerIndex];
            var d = Current(l);
            return new AnimatorStateInfo { shortName = d.name, fullName = l.name + "." + d.name, len = d.length };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        // ---- IK and bones: kept, no pose ----
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;

        // ---- once a frame ----
        static void StepAll()
        {
            foreach (var a in Object.FindObjectsOfType<Animator>())
                if (a.enabled && a.speed != 0f) a.Step();
        }

        void Step()
        {
            var s = OwnStore;
            var fired = s.firedTriggers;
            fired.Clear();
            foreach (var n in s.order) { var p = s.parameters[n]; if (p.type == AnimatorControllerParameterType.Trigger && p.b) { p.b = false; fired.Add(n); } }
            var baseLayer = s.layers[0];
            foreach (var n in fired) Enter(baseLayer, n, 0f);
            var playing = Current(baseLayer);
            float played = (Time.time - baseLayer.enteredAt) * speed;
            foreach (var e in s.events)
                if (string.Equals(e.state, playing.name, StringComparison.OrdinalIgnoreCase) && e.time > baseLayer.eventsUpTo && e.time <= played)
                    gameObject.SendMessage(e.function);
            baseLayer.eventsUpTo = played;
            foreach (var l in s.layers)
            {
                var d = Current(l);
                if (!d.loop && d.length > 0f && (Time.time - l.enteredAt) * speed >= d.length) Enter(l, l.defaultState, 0f);
            }
            foreach (var c in s.curves) SetFloat(c.parameter, c.value(this));
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                if (mb == null || !mb.enabled) continue;
                if (Messages.Has(mb.GetType(), "OnAnimatorMove")) Messages.Send(mb, "OnAnimatorMove", null, false);
                if (Messages.Has(mb.GetType(), "OnAnimatorIK")) Messages.Send(mb, "OnAnimatorIK", 0, true);
            }
        }
    }
}
