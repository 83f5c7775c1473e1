// Stand-in for UniRx (UniRx.TimeInterval<T>, FrameCountType): a value with the time since the one before it, and the
// phase of the frame that frame-counting operators wait for.
using System;

namespace UniRx
{
    [Serializable]
    public struct TimeInterval<T> : IEquatable<TimeInterval<T>>
    {
        readonly TimeSpan _interval;
        readonly T _value;

        public TimeInterval(T value, TimeSpan interval)
        {
            _interval = interval;
            _value = value;
        }

        public T Value => _value;
        public TimeSpan Interval => _interval;

        public bool Equals(TimeInterval<T> other) =>
            other.Interval.Equals(Interval) && System.Collections.Generic.EqualityComparer<T>.Default.Equals(Value, other.Value);
        public override bool Equals(object obj) => obj is TimeInterval<T> other && Equals(other);
        public override int GetHashCode() => Interval.GetHashCode() ^ (Value == null ? 1963 : Value.GetHashCode());
        public override string ToString() => string.Format("{0}@{1}", Value, Interval);
    }

    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }
}
