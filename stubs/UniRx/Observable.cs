// Stand-in for UniRx (UniRx.Observable): the factories and operators the files call, handed on to System.Reactive
// with UniRx's meaning (First/Last/ToArray give streams, not blocking values; time-based operators run on the player's
// frames through FrameScheduler). What System.Reactive lacks (WhenAll, ContinueWith, OnErrorRetry, NextFrame,
// DelayFrame, ObserveOnMainThread) is written here small.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    public static partial class Observable
    {
        // Factories

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);
        public static IObservable<T> Return<T>(T value) => Rx.Return(value);
        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);
        public static IObservable<T> Empty<T>() => Rx.Empty<T>();
        public static IObservable<T> Never<T>() => Rx.Never<T>();
        public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);
        public static IObservable<int> Range(int start, int count) => Rx.Range(start, count);
        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) => Rx.Defer(observableFactory);

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, FrameScheduler.Instance);
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Rx.Timer(dueTime, period, FrameScheduler.Instance);
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, FrameScheduler.Instance);

        /// <summary>Emits once on the next frame (after Update, or after LateUpdate for EndOfFrame), then completes.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update) =>
            Rx.Create<Unit>(observer => AfterFrames(1, frameCountType, () => { observer.OnNext(Unit.Default); observer.OnCompleted(); }));

        // Runs the action once the given number of frames has passed; disposing the result cancels it.
        internal static IDisposable AfterFrames(int frames, FrameCountType frameCountType, Action action)
        {
            int left = frames;
            // Only EndOfFrame waits on LateUpdated; FrameCountType.FixedUpdate is counted on
            // Update ticks in this stub, unlike UniRx, which counts FixedUpdate steps.
            bool endOfFrame = frameCountType == FrameCountType.EndOfFrame;
            Action tick = null;
            tick = () =>
            {
                if (--left > 0) return;
                if (endOfFrame) EngineLoop.LateUpdated -= tick; else EngineLoop.Updated -= tick;
                action();
            };
            if (endOfFrame) EngineLoop.LateUpdated += tick; else EngineLoop.Updated += tick;
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                if (endOfFrame) EngineLoop.LateUpdated -= tick; else EngineLoop.Updated -= tick;
            });
        }

        /// <summary>Waits for every source to complete and emits the last value of each, in order.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0) return Rx.Return(new T[0]);
            return Rx.Zip(sources.Select(s => Rx.LastOrDefaultAsync(s))).Select(list => list.ToArray());
        }

        public static IObservable<T[]> WhenAll<T>(IEnumerable<IObservable<T>> sources) => WhenAll(sources.ToArray());

        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) => WhenAll<Unit>(sources).Select(_ => Unit.Default);

        public static IObservable<Unit> WhenAll(IEnumerable<IObservable<Unit>> sources) => WhenAll(sources.ToArray());

        // Operators

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, int, TR> selector) => Rx.Select(source, selector);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, int, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) => Rx.SelectMany(source, other);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IEnumerable<TR>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
            => Rx.SelectMany(source, collectionSelector, resultSelector);
        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IEnumerable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
            => Rx.SelectMany(source, collectionSelector, resultSelector);

        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.FirstAsync(source, predicate);
        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) => Rx.FirstOrDefaultAsync(source);
        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.FirstOrDefaultAsync(source, predicate);
        public static IObservable<T> Last<T>(this IObservable<T> source) => Rx.LastAsync(source);
        public static IObservable<T> LastOrDefault<T>(this IObservable<T> source) => Rx.LastOrDefaultAsync(source);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);
        public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);
        public static IObservable<T> Distinct<T>(this IObservable<T> source) => Rx.Distinct(source);
        public static IObservable<T> Distinct<T, TKey>(this IObservable<T> source, Func<T, TKey> keySelector) => Rx.Distinct(source, keySelector);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> DefaultIfEmpty<T>(this IObservable<T> source) => Rx.DefaultIfEmpty(source);
        public static IObservable<T> DefaultIfEmpty<T>(this IObservable<T> source, T defaultValue) => Rx.DefaultIfEmpty(source, defaultValue);
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);
        public static IObservable<T[]> ToArray<T>(this IObservable<T> source) => Rx.ToArray(source);
        public static IObservable<IList<T>> ToList<T>(this IObservable<T> source) => Rx.ToList(source);
        public static IObservable<T> Aggregate<T>(this IObservable<T> source, Func<T, T, T> accumulator) => Rx.Aggregate(source, accumulator);
        public static IObservable<TAcc> Aggregate<T, TAcc>(this IObservable<T> source, TAcc seed, Func<TAcc, T, TAcc> accumulator) => Rx.Aggregate(source, seed, accumulator);

        public static IObservable<T> Concat<T>(this IObservable<T> source, params IObservable<T>[] seconds) => Rx.Concat(new[] { source }.Concat(seconds));
        public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) => Rx.Concat(sources);
        public static IObservable<T> Merge<T>(this IObservable<T> source, params IObservable<T>[] seconds) => Rx.Merge(new[] { source }.Concat(seconds));
        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) => Rx.Merge(sources);
        public static IObservable<T> Merge<T>(this IObservable<IObservable<T>> sources) => Rx.Merge(sources);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => Rx.Do(source, onNext, onError);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) => Rx.Do(source, onNext, onError, onCompleted);
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) => Rx.Do(source, _ => { }, onError);
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => Rx.Do(source, _ => { }, onCompleted);
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) => Rx.Finally(source, finallyAction);

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception
            => Rx.Catch(source, errorHandler);
        public static IObservable<T> Catch<T>(this IEnumerable<IObservable<T>> sources) => Rx.Catch(sources);

        /// <summary>On an error of type TException: calls onError, then resubscribes after delay, at most retryCount times.</summary>
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
            where TException : Exception
        {
            return Rx.Defer(() =>
            {
                int attempts = 0;
                IObservable<T> self = null;
                self = Rx.Catch<T, TException>(source, ex =>
                {
                    onError(ex);
                    if (++attempts < retryCount)
                        return delay == TimeSpan.Zero ? self : Rx.DelaySubscription(self, delay, FrameScheduler.Instance);
                    return Rx.Throw<T>(ex);
                });
                return self;
            });
        }

        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount)
            where TException : Exception => OnErrorRetry(source, onError, retryCount, TimeSpan.Zero);

        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError)
            where TException : Exception => OnErrorRetry(source, onError, int.MaxValue, TimeSpan.Zero);

        /// <summary>After the source completes, subscribes to the stream that selector makes from its last value.</summary>
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.Create<TR>(observer =>
            {
                var serial = new System.Reactive.Disposables.SerialDisposable();
                bool has = false;
                T last = default(T);
                serial.Disposable = source.Subscribe(
                    v => { has = true; last = v; },
                    observer.OnError,
                    () =>
                    {
                        if (!has) { observer.OnCompleted(); return; }
                        IObservable<TR> next;
                        try { next = selector(last); }
                        catch (Exception e) { observer.OnError(e); return; }
                        serial.Disposable = next.Subscribe(observer);
                    });
                return serial;
            });
        }

        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, IObservable<TR> other) => ContinueWith(source, _ => other);

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, FrameScheduler.Instance);
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Timeout(source, dueTime, FrameScheduler.Instance);

        public static IObservable<TimeInterval<T>> TimeInterval<T>(this IObservable<T> source)
            => Rx.Select(Rx.TimeInterval(source, FrameScheduler.Instance), x => new TimeInterval<T>(x.Value, x.Interval));

        /// <summary>Passes each value on after the given number of frames.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.Create<T>(observer =>
            {
                var pending = new System.Reactive.Disposables.CompositeDisposable();
                var sub = source.Subscribe(
                    v => pending.Add(AfterFrames(frameCount, frameCountType, () => observer.OnNext(v))),
                    e => pending.Add(AfterFrames(frameCount, frameCountType, () => observer.OnError(e))),
                    () => pending.Add(AfterFrames(frameCount, frameCountType, observer.OnCompleted)));
                return new System.Reactive.Disposables.CompositeDisposable(sub, pending);
            });
        }

        /// <summary>Hands the values on to the player's thread: they arrive in the next frame.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => Rx.ObserveOn(source, EngineLoop.Context);

        public static RxSubjects.IConnectableObservable<T> Publish<T>(this IObservable<T> source) => Rx.Publish(source);
        public static IObservable<T> RefCount<T>(this RxSubjects.IConnectableObservable<T> source) => Rx.RefCount(source);
        public static IObservable<T> Share<T>(this IObservable<T> source) => Rx.RefCount(Rx.Publish(source));

        // Tasks and enumerables

        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) => Rx.ToObservable(source);
        public static IObservable<T> ToObservable<T>(this Task<T> task) => TaskObservableExtensions.ToObservable(task);
        public static IObservable<Unit> ToObservable(this Task task) => Rx.Select(TaskObservableExtensions.ToObservable(task), _ => Unit.Default);
        public static Task<T> ToTask<T>(this IObservable<T> source) => TaskObservableExtensions.ToTask(source);
        public static Task<T> ToTask<T>(this IObservable<T> source, CancellationToken cancellationToken) => TaskObservableExtensions.ToTask(source, cancellationToken);

        /// <summary>Makes a stream awaitable: the await gives its last value.</summary>
        public static RxSubjects.AsyncSubject<T> GetAwaiter<T>(this IObservable<T> source) => Rx.GetAwaiter(source);
    }
}
