// Stand-in for UniRx (UniRx.Observable): the operators the files call beyond Observable.cs (Cast with UniRx's two
// type arguments, CatchIgnore, Retry), handed on to System.Reactive; and WhenAll as an extension on a sequence of
// streams, as UniRx also declares it (Observable.cs holds the static form, which a second declaration would clash with).
using System;
using System.Collections.Generic;
using System.Linq;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<TResult> Cast<TSource, TResult>(this IObservable<TSource> source)
            => Rx.Select(source, x => (TResult)(object)x);

        /// <summary>An error ends the stream quietly: it completes instead.</summary>
        public static IObservable<T> CatchIgnore<T>(this IObservable<T> source)
            => Rx.Catch<T, Exception>(source, _ => Rx.Empty<T>());

        public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount) => Rx.Retry(source, retryCount);
    }

    public static class ObservableWhenAllExtensions
    {
        public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources) => Observable.WhenAll(sources.ToArray());
    }
}
