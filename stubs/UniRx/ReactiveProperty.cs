// Stand-in for UniRx's ReactiveProperty<T> and BoolReactiveProperty: a value that tells its subscribers
// the current value at once and every later change (a set to an equal value tells nobody).
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.BehaviorSubject<T> inner;

        public ReactiveProperty()
            : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            inner = new System.Reactive.Subjects.BehaviorSubject<T>(initialValue);
        }

        public T Value
        {
            get
            {
                return inner.Value;
            }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(inner.Value, value))
                {
                    inner.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return inner.Subscribe(observer);
        }

        public void Dispose()
        {
            inner.OnCompleted();
        }

        public override string ToString()
        {
            T value = inner.Value;
            return value == null ? "(null)" : value.ToString();
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue)
            : base(initialValue)
        {
        }
    }
}
