// Stand-in for UniRx (UniRx.ISubject, Subject, ReplaySubject): handed on to System.Reactive's subjects.
using System;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult> { }
    public interface ISubject<T> : ISubject<T, T>, IObserver<T>, IObservable<T> { }

    public sealed class Subject<T> : ISubject<T>, IDisposable
    {
        readonly Rx.Subject<T> inner = new Rx.Subject<T>();
        public bool HasObservers => inner.HasObservers;
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public sealed class ReplaySubject<T> : ISubject<T>, IDisposable
    {
        readonly Rx.ReplaySubject<T> inner;
        public ReplaySubject() { inner = new Rx.ReplaySubject<T>(); }
        public ReplaySubject(int bufferSize) { inner = new Rx.ReplaySubject<T>(bufferSize); }
        public ReplaySubject(TimeSpan window) { inner = new Rx.ReplaySubject<T>(window, FrameScheduler.Instance); }
        public ReplaySubject(int bufferSize, TimeSpan window) { inner = new Rx.ReplaySubject<T>(bufferSize, window, FrameScheduler.Instance); }
        public bool HasObservers => inner.HasObservers;
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }
}
