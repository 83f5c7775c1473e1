using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornerio.Bamboo.PubSub;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Components.EventHubSystem
{
    /// <summary>
    /// Events between views and outer logic over a PubSub: each handler subscribes for one event
    /// type, and views whose life belongs to a scene get the hub through IEventListenerInScene.
    /// Dispose ends every subscription made here.
    /// </summary>
    public class EventHub : IEventHub, IEventHubForScene, IDisposable
    {
        private readonly PubSub _pubSub;
        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();
        private readonly HashSet<IEventListenerInScene> _listeners = new HashSet<IEventListenerInScene>();
        private bool _sceneEventRegistered;

        public EventHub(PubSub pubSub)
        {
            _pubSub = pubSub;
        }

        public IDisposable Subscribe<T>(Func<T, Task> eventHandler)
        {
            var subscriber = new Handler<T>(eventHandler);
            _subscribers.Add(subscriber);
            _pubSub.Subscribe(subscriber);
            return new Subscription(this, subscriber);
        }

        public void Register<T>(Func<T, Task> topicHandler)
        {
            Subscribe(topicHandler);
        }

        public Task Publish(object viewEvent)
        {
            return _pubSub.Publish(viewEvent);
        }

        /// <summary>
        /// Hands this hub to every IEventListenerInScene in the loaded scenes, now and in each
        /// scene loaded later, until Dispose; once to each (a hub made while its scene loads finds
        /// that scene's listeners now and again when the load ends).
        /// </summary>
        public void RegisterUnitySceneEvent()
        {
            if (_sceneEventRegistered) return;
            _sceneEventRegistered = true;
            SceneManager.sceneLoaded += OnSceneLoaded;
            HandToListeners(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>());
        }

        private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            foreach (var root in scene.GetRootGameObjects())
            {
                HandToListeners(root.GetComponentsInChildren<MonoBehaviour>(true));
            }
        }

        private void HandToListeners(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour is IEventListenerInScene listener && _listeners.Add(listener))
                {
                    listener.RegisterEventHub(this);
                }
            }
        }

        private void Unsubscribe(ISubscriber subscriber)
        {
            if (_subscribers.Remove(subscriber))
            {
                _pubSub.UnSubscribe(subscriber);
            }
        }

        public void Dispose()
        {
            if (_sceneEventRegistered)
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
                _sceneEventRegistered = false;
            }
            foreach (var subscriber in _subscribers.ToArray())
            {
                Unsubscribe(subscriber);
            }
        }

        private class Handler<T> : ISubscriber<T>
        {
            private readonly Func<T, Task> _handler;

            public Handler(Func<T, Task> handler)
            {
                _handler = handler;
            }

            public Task HandleTopic(T topic)
            {
                return _handler(topic) ?? Task.CompletedTask;
            }

            public Task HandleTopic(object topic)
            {
                return HandleTopic((T) topic);
            }

            public IEnumerable<Type> GetSupportTopics()
            {
                yield return typeof(T);
            }
        }

        private class Subscription : IDisposable
        {
            private readonly EventHub _hub;
            private readonly ISubscriber _subscriber;

            public Subscription(EventHub hub, ISubscriber subscriber)
            {
                _hub = hub;
                _subscriber = subscriber;
            }

            public void Dispose()
            {
                _hub.Unsubscribe(_subscriber);
            }
        }
    }
}
