// Stand-in for UnityThreading's ActionThread: a background thread that runs one action, which can poll ShouldStop.
using System;
using System.Threading;

namespace UnityThreading
{
    public class ActionThread
    {
        private readonly Action<ActionThread> action;
        private Thread thread;
        private volatile bool exitRequested;

        public ActionThread(Action<ActionThread> action, bool autoStartThread = true)
        {
            this.action = action;
            if (autoStartThread) Start();
        }

        /// <summary>True once Exit was asked for.</summary>
        public bool ShouldStop => exitRequested;

        public void Start()
        {
            if (thread != null) return;
            exitRequested = false;
            thread = new Thread(() => action(this)) { IsBackground = true, Name = "ActionThread" };
            thread.Start();
        }

        /// <summary>Asks the action to stop and waits for the thread to end.</summary>
        public void Exit()
        {
            exitRequested = true;
            if (thread != null && thread != Thread.CurrentThread) thread.Join();
        }
    }
}
