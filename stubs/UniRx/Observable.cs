// Stand-in for the UniRx asset (Observable.Timer, Subscribe): only what src/ calls.
using System;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Fires once (0, then completes) dueTime after each subscription, in game time, unless it is disposed first.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new TimerObservable(dueTime);
        }

        private class TimerObservable : IObservable<long>
        {
            private readonly TimeSpan m_dueTime;

            public TimerObservable(TimeSpan dueTime)
            {
                m_dueTime = dueTime;
            }

            public IDisposable Subscribe(IObserver<long> observer)
            {
                var subscription = new Subscription();
                Host.After((float)m_dueTime.TotalSeconds, false, () =>
                {
                    if (subscription.disposed) return;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return subscription;
            }
        }

        private class Subscription : IDisposable
        {
            public bool disposed;
            public void Dispose() { disposed = true; }
        }
    }

    public static class ObservableExtensions
    {
        /// <summary>Calls onNext with each value.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }

        private class ActionObserver<T> : IObserver<T>
        {
            private readonly Action<T> m_onNext;
            public ActionObserver(Action<T> onNext) { m_onNext = onNext; }
            public void OnNext(T value) { m_onNext(value); }
            public void OnError(Exception error) { throw error; }
            public void OnCompleted() { }
        }
    }
}
