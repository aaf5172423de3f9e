// Stand-in for UniRx (Reactive Extensions for Unity): its own IObservable and Unit, Observable.Start
// (runs the action at once on the thread pool), Subscribe with value and error callbacks,
// ObservableWWW.PostWWW over the engine's WWW (results delivered on the main loop, none after an
// EngineLoop.Reset), and MainThreadDispatcher.Post (runs an action on the main loop).
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
    public interface IObservable<T>
    {
        void Subscribe(Action<T> onNext, Action<Exception> onError);
    }

    public struct Unit
    {
    }

    public static class Observable
    {
        /// <summary>Runs the action now on the thread pool; subscribers get Unit (or its exception) when it is done.</summary>
        public static IObservable<Unit> Start(Action action) => new TaskObservable(Task.Run(action));

        sealed class TaskObservable : IObservable<Unit>
        {
            readonly Task task;
            public TaskObservable(Task task) { this.task = task; }

            public void Subscribe(Action<Unit> onNext, Action<Exception> onError) =>
                task.ContinueWith(t => { if (t.IsFaulted) onError(t.Exception.InnerException); else onNext(default(Unit)); });
        }
    }

    public class WWWErrorException : Exception
    {
        readonly string url;
        public WWWErrorException(WWW www) : base(www.error) { url = www.url; }
        public override string ToString() => Message + " (" + url + ")";
    }

    public static class ObservableWWW
    {
        /// <summary>On each subscription: POSTs the form to url; when the request is done, on the main loop,
        /// gives the WWW, or gives a WWWErrorException if it failed.</summary>
        public static IObservable<WWW> PostWWW(string url, WWWForm content) => new WWWObservable(url, content);

        sealed class WWWObservable : IObservable<WWW>
        {
            readonly string url; readonly WWWForm form;
            public WWWObservable(string url, WWWForm form) { this.url = url; this.form = form; }

            public void Subscribe(Action<WWW> onNext, Action<Exception> onError)
            {
                var www = new WWW(url, form);
                int resets = EngineLoop.Resets;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    while (!www.isDone) Thread.Sleep(5);
                    MainThreadDispatcher.Post(() =>
                    {
                        if (resets != EngineLoop.Resets) return;   // asked for in a world a test has since reset
                        if (!string.IsNullOrEmpty(www.error)) onError(new WWWErrorException(www));
                        else onNext(www);
                    });
                });
            }
        }
    }

    public static class MainThreadDispatcher
    {
        /// <summary>Queues the action to run on the main loop (safe from any thread).</summary>
        public static void Post(Action action) => EngineLoop.Post(action);
    }
}
