// Stand-in for Unity's coroutines and yield instructions: a scheduler stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int kind;          // 0 next frame, 1 seconds, 2 end of frame, 3 fixed, 4 wait on condition
        internal float resumeAt;
        internal Func<bool> ready;
        internal int steppedFrame = -1;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { EngineLoop.ReportException(e); co.done = true; break; }
                if (co.done) break;   // stopped from inside
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                co.ready = null;
                switch (y)
                {
                    case null: co.kind = 0; return;
                    case WaitForSeconds w: co.kind = 1; co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.kind = 2; return;
                    case WaitForFixedUpdate _: co.kind = 3; return;
                    case Coroutine other: co.kind = 4; co.ready = () => other.done; return;
                    case WWW www: co.kind = 4; co.ready = () => www.isDone; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: co.kind = 0; return;
                }
            }
            running.Remove(co);
        }

        // phase: 0 = after Update, 2 = end of frame, 3 = after FixedUpdate
        internal static void Run(int phase)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                bool go;
                switch (co.kind)
                {
                    case 0: go = phase == 0 && co.steppedFrame != Time.frameCount; break;
                    case 1: go = phase == 0 && co.steppedFrame != Time.frameCount && Time.time >= co.resumeAt; break;
                    case 2: go = phase == 2; break;
                    case 3: go = phase == 3; break;
                    default: go = phase == 0 && co.ready(); break;
                }
                if (go) Advance(co);
            }
            running.RemoveAll(c => c.done);
        }

        static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Finish(co);
        }
        internal static void StopAll(GameObject go)
        {
            foreach (var co in running.ToArray()) if (co.owner.go == go) Finish(co);
        }
        internal static void Clear() { foreach (var co in running) co.done = true; running.Clear(); }
    }
}
