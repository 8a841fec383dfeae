// Stand-in for UniRx's ObservableExtensions: Subscribe with a plain callback; an error that reaches it is
// thrown, as in UniRx. System.Reactive's ObservableExtensions does the work.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }
}
