// Stand-in for Unity's legacy animation: Animation, AnimationState, AnimationClip, WrapMode and
// PlayMode. Clips are played by name in game time: a clip plays for its length (1 s for a clip made
// without one) unless it loops; PlayQueued starts a clip when the one before ends. No pose is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable in the stand-in so a prefab can give its clips their lengths.</summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal float startedAt = -1f;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length => clip != null ? clip.length : 0f;
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Time is elapsed game time times the current speed, so changing speed mid-clip rescales
        /// the time already played; Unity advances time by each frame's speed.
        /// </summary>
        public float time { get => startedAt < 0f ? 0f : (Time.time - startedAt) * speed; set => startedAt = Time.time - value / (speed == 0f ? 1f : speed); }
        internal bool Running(WrapMode fallback)
        {
            if (startedAt < 0f) return false;
            var w = wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : fallback;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
            if (time < length) return true;
            startedAt = -1f;
            return false;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>Clip states, copied on first use by a clone (Instantiate copies fields).</summary>
        sealed class Store { public Animation owner; public readonly List<AnimationState> states = new List<AnimationState>(); public readonly Queue<string> queued = new Queue<string>(); }
        Store store;
        Store OwnStore
        {
            get
            {
                if (store == null) store = new Store { owner = this };
                else if (!ReferenceEquals(store.owner, this))
                {
                    var s = new Store { owner = this };
                    foreach (var st in store.states) s.states.Add(new AnimationState { name = st.name, clip = st.clip, speed = st.speed, weight = st.weight, wrapMode = st.wrapMode });
                    store = s;
                }
                return store;
            }
        }

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => OwnStore.states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            var st = this[newName];
            if (st == null) OwnStore.states.Add(st = new AnimationState { name = newName });
            st.clip = clip;
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                foreach (var s in OwnStore.states) if (s.Running(wrapMode)) return true;
                return false;
            }
        }

        AnimationState StateFor(string name)
        {
            var st = this[name];
            if (st == null && name == null && clip != null) st = this[clip.name];
            if (st == null && name == null && clip != null) { AddClip(clip, clip.name); st = this[clip.name]; }
            return st;
        }

        public bool Play() => Play(null, PlayMode.StopSameLayer);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var st = StateFor(animation);
            if (st == null) return false;
            foreach (var s in OwnStore.states) s.startedAt = -1f;
            OwnStore.queued.Clear();
            st.startedAt = Time.time;
            return true;
        }

        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
        /// <summary>
        /// Returns the clip's own state here; Unity returns a new state made for the queued play.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var st = this[animation];
            if (st == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation);
            else OwnStore.queued.Enqueue(animation);
            return st;
        }

        /// <summary>Starts the next queued clip once nothing plays any more.</summary>
        void Advance()
        {
            var s = OwnStore;
            while (s.queued.Count > 0)
            {
                foreach (var st in s.states) if (st.Running(wrapMode)) return;
                var next = this[s.queued.Dequeue()];
                if (next != null) next.startedAt = Time.time;
            }
        }

        internal override void EngineAwake() { if (playAutomatically && clip != null && enabled) Play(); }
    }
}
