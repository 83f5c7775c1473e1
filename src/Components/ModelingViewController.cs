/*
 * Defines the controller contract the scene hub uses, plus bases that forward view models to a
 * publisher. ModelingViewController publishes at once. QueuedModelingViewController also owns a
 * queue taken from the same publisher. The queue starts disabled and ViewLoadFinish enables it, so
 * queued models wait until the view has loaded. SubCtrler lets helper objects push through a
 * parent queued controller.
 */
using System.Threading.Tasks;
using GameBase;
using UnityEngine;
using Nornerio.Bamboo.PubSub;
using GameBase.LowLevel;
using Nornerio.Bamboo.MultiHostMediator.MultiHostedBridge;
using Nornerio.Bamboo.MultilevelExecution;
using Nornerio.Bamboo.Logging;

namespace Components
{
    public interface IModelingViewController
    {
        Task Dispatch(object viewModel);

        void Init();

        void Dispose();
    }

    public class ModelingViewController : IModelingViewController
    {
        protected IPub pub;

        public ModelingViewController(IPub pub)
        {
            this.pub = pub;
        }

        public Task Dispatch(object viewModel)
        {
            return pub.Publish(viewModel);
        }

        public virtual void Dispose()
        {
        }

        public virtual void Init()
        {
        }
    }

    //有先后执行关系的放到一个队列pubQueue
    public class QueuedModelingViewController : ModelingViewController
    {
        /// <summary>
        /// Created from pub in the constructor and disabled until ViewLoadFinish; Dispose disables
        /// it again.
        /// </summary>
        protected IPubQueue pubQueue;

        public QueuedModelingViewController(IPub pub) : base(pub)
        {
            pubQueue = pub.AddPubQueue();
            pubQueue.SetEnable(false);
        }

        public override void Dispose()
        {
            base.Dispose();
            pubQueue.SetEnable(false);
        }

        public virtual void ViewLoadFinish()
        {
            pubQueue.SetEnable(true);
        }

        protected virtual Task PushViewModel(object model)
        {
            return pubQueue.AddToTail(model);
        }

        protected virtual Task PushToViewNoBlocking(object model)
        {
            return Dispatch(model);
        }

        /// <summary>
        /// Push and PushToView both go to the queue's tail, not to immediate dispatch.
        /// </summary>
        protected virtual Task PushToView(object model)
        {
            return PushViewModel(model);
        }

        /// <summary>
        /// Block-mode models wait in the queue and the others publish at once. The object cast
        /// selects the queue overload rather than this method.
        /// </summary>
        protected virtual void PushViewModel(ViewModel model)
        {
            if (model.isBlockMode)
            {
                PushViewModel((object)model.modelData);
            }
            else
            {
                Dispatch(model.modelData);
            }
        }

        public Task Push(object model)
        {
            return PushToView(model);
        }

        /// <summary>
        /// Places a model ahead of those already queued.
        /// </summary>
        public Task PushToHead(object model)
        {
            return pubQueue.AddToHead(model);
        }
    }

    public class SubCtrler
    {
        /// <summary>
        /// Must be set before any push; the parameterless constructor leaves it null.
        /// </summary>
        public QueuedModelingViewController parent;

        public SubCtrler(QueuedModelingViewController parent)
        {
            this.parent = parent;
        }

        public SubCtrler()
        {
        }

        protected Task PushViewModel(object model)
        {
            return parent.Push(model);
        }

        protected Task PushToViewNoBlocking(object model)
        {
            return parent.Dispatch(model);
        }

        protected Task PushToViewNoBlockingIfNotNull(object model)
        {
            // A null model yields a completed task and publishes nothing.
            if (model is null == false) return PushToViewNoBlocking(model);
            return Task.CompletedTask;
        }

        protected Task PushToView(object model)
        {
            return parent.Push(model);
        }
    }
}
