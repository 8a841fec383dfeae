// Stand-in for UniRx's Observable: the factories and query operators the game calls, as extension methods
// on IObservable<T> in namespace UniRx; each hands on to System.Reactive.Linq's operator that does the same.
using System;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Empty<T>()
        {
            return RxObservable.Empty<T>();
        }

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources)
        {
            return RxObservable.Merge(sources);
        }

        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            IObservable<T>[] all = new IObservable<T>[seconds.Length + 1];
            all[0] = first;
            Array.Copy(seconds, 0, all, 1, seconds.Length);
            return RxObservable.Merge(all);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return RxObservable.Select(source, selector);
        }

        // UniRx's First/FirstOrDefault are streams of one item (Rx's non-blocking FirstAsync family).
        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return RxObservable.FirstAsync(source);
        }

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.FirstAsync(source, predicate);
        }

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source)
        {
            return RxObservable.FirstOrDefaultAsync(source);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Skip(source, count);
        }

        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.SkipWhile(source, predicate);
        }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
        {
            return RxObservable.StartWith(source, new T[] { value });
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return RxObservable.DistinctUntilChanged(source);
        }

        public static IObservable<T> Distinct<T>(this IObservable<T> source)
        {
            return RxObservable.Distinct(source);
        }

        public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator)
        {
            return RxObservable.Scan(source, accumulator);
        }

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left,
            IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
        {
            return RxObservable.CombineLatest(left, right, selector);
        }
    }
}
