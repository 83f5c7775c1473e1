/*
 * Extension methods that let an ISub take plain delegates. The two Action overloads wrap the
 * handler in a function that returns an already completed task. The Func overload wraps it in a
 * private Subscriber, which registers itself with the ISub when constructed and unregisters on
 * Dispose. The returned IDisposable is the handle for unsubscribing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornerio.Bamboo.PubSub;

public static class ExtSubscriber
{
    public static IDisposable Subscribe<T>(this ISub sub, Action topicHandler)
    {
        // The topic value is discarded; the handler only learns that a T arrived.
        return sub.Subscribe<T>(topic =>
        {
            topicHandler.Invoke();
            return Task.CompletedTask;
        });
    }

    public static IDisposable Subscribe<T>(this ISub sub, Action<T> topicHandler)
    {
        return sub.Subscribe<T>(topic =>
        {
            topicHandler.Invoke(topic);
            return Task.CompletedTask;
        });
    }

    public static IDisposable Subscribe<T>(this ISub sub, Func<T, Task> topicHandler)
    {
        return new Subscriber<T>(sub, topicHandler);
    }


    /// <summary>
    /// Adapter that reports T as its only supported topic type. The object overload casts, so a
    /// topic that is not a T throws.
    /// </summary>
    class Subscriber<T> : ISubscriber<T>, IDisposable
    {
        readonly Func<T, Task> _action;
        ISub _sub;

        public Subscriber(ISub sub, Func<T, Task> action)
        {
            _action = action;
            _sub = sub;
            _sub.Subscribe(this);
        }

        public Task HandleTopic(T topic)
        {
            return _action.Invoke(topic);
        }

        public Task HandleTopic(object topic)
        {
            return _action((T) topic);
        }

        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(T);
        }

        public void Dispose()
        {
            _sub.UnSubscribe(this);
        }
    }
}
