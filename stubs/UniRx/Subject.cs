// Stand-in for UniRx's Subject<T>: a hot stream the owner pushes into; System.Reactive's Subject does the work.
using System;

namespace UniRx
{
    public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public bool HasObservers
        {
            get { return inner.HasObservers; }
        }

        public void OnNext(T value)
        {
            inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            inner.OnError(error);
        }

        public void OnCompleted()
        {
            inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return inner.Subscribe(observer);
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
