using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornerio.Bamboo.PubSub;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// A view that the view-model PubSub drives: each published model whose type the view supports
    /// is handed to UpdateView, and the publisher waits for the returned task.
    /// </summary>
    public abstract class ModelingView : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        private bool autoRegister = true;

        /// <summary>
        /// Whether the scene's ViewsManager or ModelingViewRegHelper subscribes this view.
        /// </summary>
        public bool AutoRegister => autoRegister;

        public abstract Task UpdateView(object model);

        public abstract IEnumerable<Type> GetSupportModelTypes();

        public Task HandleTopic(object topic)
        {
            return UpdateView(topic);
        }

        public IEnumerable<Type> GetSupportTopics()
        {
            return GetSupportModelTypes();
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public abstract class ModelingView<T> : ModelingView, ISubscriber<T>
    {
        public abstract Task UpdateView(T model);

        public override Task UpdateView(object model)
        {
            return UpdateView((T) model);
        }

        public override IEnumerable<Type> GetSupportModelTypes()
        {
            yield return typeof(T);
        }

        public Task HandleTopic(T topic)
        {
            return UpdateView(topic);
        }
    }
}
