using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Components.EventHubSystem
{
    /// <summary>
    /// Registers handlers on a shared EventHub and keeps their subscriptions, so that one Dispose
    /// ends them all without touching the hub's other handlers.
    /// </summary>
    public class DisposableEventHub : IDisposable
    {
        private readonly EventHub _eventHub;
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public DisposableEventHub(EventHub eventHub)
        {
            _eventHub = eventHub;
        }

        public void Register<T>(Func<T, Task> handler)
        {
            _subscriptions.Add(_eventHub.Subscribe(handler));
        }

        /// <summary>
        /// A handler that finishes at once.
        /// </summary>
        public void Register<T>(Action<T> handler)
        {
            Register<T>(e =>
            {
                handler(e);
                return Task.CompletedTask;
            });
        }

        public Task Publish(object viewEvent)
        {
            return _eventHub.Publish(viewEvent);
        }

        public void Dispose()
        {
            foreach (var subscription in _subscriptions)
            {
                subscription.Dispose();
            }
            _subscriptions.Clear();
        }
    }
}
