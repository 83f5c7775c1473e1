// Stand-in for UniRx's main-thread scheduler (Scheduler.MainThread): the System.Reactive scheduler that UniRx's
// time-based operators (Timer, Interval, Delay, Timeout, TimeInterval) run on. Its clock is the player's Time.time: a
// virtual-time scheduler advanced once a frame on EngineLoop.Updated, so due work runs inside the player's frames.
// Its clock starts at the game's time when it is first used (a relative due time counts from then), and a new run of
// the player (EngineLoop.Reset sets the clock back) starts a fresh queue at that run's time.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    internal sealed class FrameScheduler : IScheduler, IServiceProvider
    {
        static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        public static readonly FrameScheduler Instance = new FrameScheduler();
        readonly object gate = new object();
        HistoricalScheduler inner = new HistoricalScheduler(Origin + TimeSpan.FromSeconds(Time.time));
        float lastTime = Time.time;

        FrameScheduler() { EngineLoop.Updated += Advance; }

        HistoricalScheduler Current
        {
            get
            {
                if (Time.time < lastTime) { inner = new HistoricalScheduler(Origin + TimeSpan.FromSeconds(Time.time)); lastTime = Time.time; }
                return inner;
            }
        }

        void Advance()
        {
            lock (gate)
            {
                var s = Current;
                lastTime = Time.time;
                var to = Origin + TimeSpan.FromSeconds(Time.time);
                if (to > s.Clock) s.AdvanceTo(to);
                else s.AdvanceBy(TimeSpan.Zero);
            }
        }

        public DateTimeOffset Now { get { lock (gate) return Current.Now; } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            lock (gate) return Current.Schedule(state, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            lock (gate) return Current.Schedule(state, dueTime, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            lock (gate) return Current.Schedule(state, dueTime, action);
        }

        public object GetService(Type serviceType)
        {
            lock (gate) return ((IServiceProvider)Current).GetService(serviceType);
        }
    }
}
