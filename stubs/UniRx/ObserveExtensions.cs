// Stand-in for UniRx's ObserveExtensions: ObserveEveryValueChanged, polled once a frame on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObserveExtensions
    {
        // Tells the current value at once, then each frame's value when it differs from the last one told.
        // Completes when the source is gone (null, or a destroyed Unity Object).
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return RxObservable.Create<TProperty>(observer =>
                new EveryValueChangedPoller<TSource, TProperty>(source, propertySelector, observer));
        }

        private sealed class EveryValueChangedPoller<TSource, TProperty> : IDisposable
            where TSource : class
        {
            private readonly TSource source;
            private readonly Func<TSource, TProperty> selector;
            private readonly IObserver<TProperty> observer;
            private TProperty last;
            private bool hooked;

            public EveryValueChangedPoller(TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> observer)
            {
                this.source = source;
                this.selector = selector;
                this.observer = observer;
                if (IsGone())
                {
                    observer.OnCompleted();
                    return;
                }
                hooked = true;
                PlayerLoop.UpdateHook += Poll;
                PlayerLoop.ResetHook += Dispose;
                last = selector(source);
                observer.OnNext(last);
            }

            private bool IsGone()
            {
                if (source == null)
                {
                    return true;
                }
                UnityEngine.Object unityObject = source as UnityEngine.Object;
                return !ReferenceEquals(unityObject, null) && unityObject == null;
            }

            private void Poll()
            {
                if (!hooked)
                {
                    return;
                }
                if (IsGone())
                {
                    Dispose();
                    observer.OnCompleted();
                    return;
                }
                TProperty current = selector(source);
                if (!EqualityComparer<TProperty>.Default.Equals(current, last))
                {
                    last = current;
                    observer.OnNext(current);
                }
            }

            public void Dispose()
            {
                if (!hooked)
                {
                    return;
                }
                hooked = false;
                PlayerLoop.UpdateHook -= Poll;
                PlayerLoop.ResetHook -= Dispose;
            }
        }
    }
}
