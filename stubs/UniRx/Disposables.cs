// Stand-in for UniRx (UniRx.Disposable, CompositeDisposable, ICancelable): handed on to System.Reactive.Disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using RxD = System.Reactive.Disposables;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = RxD.Disposable.Empty;
        public static IDisposable Create(Action disposeAction) => RxD.Disposable.Create(disposeAction);
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, ICancelable
    {
        readonly RxD.CompositeDisposable inner;

        public CompositeDisposable() { inner = new RxD.CompositeDisposable(); }
        public CompositeDisposable(int capacity) { inner = new RxD.CompositeDisposable(capacity); }
        public CompositeDisposable(params IDisposable[] disposables) { inner = new RxD.CompositeDisposable(disposables); }
        public CompositeDisposable(IEnumerable<IDisposable> disposables) { inner = new RxD.CompositeDisposable(disposables); }

        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public bool IsDisposed => inner.IsDisposed;
        public void Add(IDisposable item) => inner.Add(item);
        public bool Remove(IDisposable item) => inner.Remove(item);
        public void Clear() => inner.Clear();
        public bool Contains(IDisposable item) => inner.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => inner.CopyTo(array, arrayIndex);
        public void Dispose() => inner.Dispose();
        public IEnumerator<IDisposable> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
