// Stand-in for UniRx's UnityUIComponentExtensions: Button.OnClickAsObservable, a stream of the button's clicks.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using RxDisposable = System.Reactive.Disposables.Disposable;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        // Each subscriber adds its own listener to onClick and removes it when disposed.
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(listener);
                return RxDisposable.Create(() => button.onClick.RemoveListener(listener));
            });
        }
    }
}
