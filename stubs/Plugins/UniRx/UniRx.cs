// Stand-in for UniRx (Reactive Extensions for Unity): its own IObservable/IObserver and Unit,
// Observable.Start (runs at once on the thread pool, result kept for later subscribers),
// Subscribe overloads, ObservableWWW.PostWWW over the engine's WWW (results delivered on the main
// loop), and MainThreadDispatcher.Post (runs an action on the main loop).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public interface IObserver<T>
    {
        void OnNext(T value);
        void OnError(Exception error);
        void OnCompleted();
    }

    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default(Unit);
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext; readonly Action<Exception> onError; readonly Action onCompleted;
        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        { this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted; }
        public void OnNext(T value) => onNext?.Invoke(value);
        public void OnError(Exception error) { if (onError != null) onError(error); else throw error; }
        public void OnCompleted() => onCompleted?.Invoke();
    }

    sealed class Disposable : IDisposable
    {
        Action dispose;
        public Disposable(Action dispose) { this.dispose = dispose; }
        public void Dispose() => Interlocked.Exchange(ref dispose, null)?.Invoke();
    }

    /// <summary>Keeps the last value (or the error) of a finished computation and replays it to every subscriber.</summary>
    sealed class AsyncSubject<T> : IObservable<T>, IObserver<T>
    {
        readonly object gate = new object();
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool done, hasValue; T value; Exception error;

        public void OnNext(T v) { lock (gate) { if (!done) { value = v; hasValue = true; } } }
        public void OnError(Exception e) { Finish(e); }
        public void OnCompleted() { Finish(null); }

        void Finish(Exception e)
        {
            IObserver<T>[] targets;
            lock (gate)
            {
                if (done) return;
                done = true; error = e;
                targets = observers.ToArray();
                observers.Clear();
            }
            foreach (var o in targets) Deliver(o);
        }

        void Deliver(IObserver<T> o)
        {
            if (error != null) { o.OnError(error); return; }
            if (hasValue) o.OnNext(value);
            o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (gate)
            {
                if (!done)
                {
                    observers.Add(observer);
                    return new Disposable(() => { lock (gate) observers.Remove(observer); });
                }
            }
            Deliver(observer);
            return new Disposable(null);
        }
    }

    public static class Observable
    {
        /// <summary>Runs the action now on the thread pool; subscribers get Unit (or its exception) when it is done.</summary>
        public static IObservable<Unit> Start(Action action) => Start(() => { action(); return Unit.Default; });

        public static IObservable<T> Start<T>(Func<T> function)
        {
            var subject = new AsyncSubject<T>();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                T result;
                try { result = function(); }
                catch (Exception ex) { subject.OnError(ex); return; }
                subject.OnNext(result);
                subject.OnCompleted();
            });
            return subject;
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new AnonymousObserver<T>(null, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, null, onCompleted));
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
    }

    public class WWWErrorException : Exception
    {
        public WWW WWW { get; private set; }
        public string RawErrorMessage { get; private set; }
        public WWWErrorException(WWW www) : base(www.error) { WWW = www; RawErrorMessage = www.error; }
        public override string ToString() => RawErrorMessage + " (" + WWW.url + ")";
    }

    public static class ObservableWWW
    {
        /// <summary>On each subscription: POSTs the form to url; when the request is done, on the main loop,
        /// gives the WWW and completes, or gives a WWWErrorException if it failed.</summary>
        public static IObservable<WWW> PostWWW(string url, WWWForm content) => new WWWObservable(url, content);

        sealed class WWWObservable : IObservable<WWW>
        {
            readonly string url; readonly WWWForm form;
            public WWWObservable(string url, WWWForm form) { this.url = url; this.form = form; }

            public IDisposable Subscribe(IObserver<WWW> observer)
            {
                var www = new WWW(url, form);
                bool cancelled = false;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    while (!www.isDone && !cancelled) Thread.Sleep(5);
                    if (cancelled) return;
                    MainThreadDispatcher.Post(() =>
                    {
                        if (cancelled) return;
                        if (!string.IsNullOrEmpty(www.error)) observer.OnError(new WWWErrorException(www));
                        else { observer.OnNext(www); observer.OnCompleted(); }
                    });
                });
                return new Disposable(() => { cancelled = true; www.Dispose(); });
            }
        }
    }

    public static class MainThreadDispatcher
    {
        /// <summary>Queues the action to run on the main loop (safe from any thread).</summary>
        public static void Post(Action action) => EngineLoop.Post(action);
    }
}
