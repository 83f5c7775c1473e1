// Stand-in for UniRx (UniRx.UnityEventExtensions, UniRx.UnityUIComponentExtensions): a UnityEvent as a stream
// (each Invoke is an OnNext to every subscriber; disposing removes the listener) and Toggle.OnValueChangedAsObservable,
// which, as in UniRx, first hands on the toggle's current value.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
            => Rx.Create<T>(observer =>
            {
                UnityAction<T> handler = observer.OnNext;
                unityEvent.AddListener(handler);
                return Disposable.Create(() => unityEvent.RemoveListener(handler));
            });
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
            => Rx.Create<bool>(observer =>
            {
                observer.OnNext(toggle.isOn);
                return toggle.onValueChanged.AsObservable().Subscribe(observer);
            });
    }
}
