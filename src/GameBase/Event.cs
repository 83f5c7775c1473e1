/*
 * Splits the event queue into a reading side and a writing side. The reading side registers
 * receivers, blocks channels with counters, runs Update and attaches handlers. The writing side
 * has PushMsg and Dispatch. A filter delegate checks a method and reports its channel through an
 * out parameter.
 */
using System;
using System.CodeDom;

namespace GameBase
{
    public interface IReadableEventQueue
    {
        void Register(object receiver);

        void Unregister(object receiver);

        void RetainBlockCount(string channel);

        void ReleaseBlockCount(string channel);

        void Update();

        void AttachHandler(System.Action<EventQueue.Event> ev);

        void DetachHandler(System.Action<EventQueue.Event> ev);
    }

    public interface IWritableEventQueue
    {
        bool PushMsg<T>(T msg);

        bool Dispatch(System.Object msg);
    }

    internal delegate bool MethodFilterDelegate(System.Reflection.MethodInfo method, out string channel);
}
