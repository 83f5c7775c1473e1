/*
 * Base for components that keep one view per player seat and feed it data for that seat. It takes
 * two model streams: seat-layout models, which are only remembered, and indexed models, whose
 * payload goes to a view created on first use under that seat's player view. The latest seat model
 * decides both the parent lookup and the configured position, so it is expected before indexed
 * models arrive. Views are cached by index. When a scheduler group is set, each view also gets a
 * scheduler keyed by the index text on every update.
 */
using System.Collections.Generic;
using Cheers;
using UnityEngine;
using Common.GameModel.View;
using Components;
using Components.PlayerInfo;

namespace Components.ServerEvent
{
    public interface IAttachToPlayerView
    {
        IPlayerViewRoot PlayerViewRoot { get; }

        void SetPlayerViewRoot(IPlayerViewRoot playerViewRoot);
    }

    /// <summary>
    /// manage player view: attach to player view, update its visual effects.
    /// </summary>
    public abstract class AttachPlayerViewHub<T, U> : ModelingViewInTime<PlayerSeatModel, U>, IAttachToPlayerView where U : AttachPlayerViewModel<T>
    {
        [SerializeField]
        private GameObject playerViewRootObj;

        [SerializeField]
        private AttachPlayerViewConfig config;

        [SerializeField]
        private QueueSchedulerGroup schedulerGroup;

        /// <summary>
        /// Cache of created views keyed by seat index. An entry is added once and reused for every
        /// later update with that index.
        /// </summary>
        Dictionary<int, ModelingViewObservable<T>> views = new Dictionary<int, ModelingViewObservable<T>>();
        private PlayerSeatModel mSeatModel;

        protected abstract ModelingViewObservable<T> GetPrefab();

        public IPlayerViewRoot PlayerViewRoot { get; private set; }

        void Awake()
        {
            if (playerViewRootObj != null)
            {
                PlayerViewRoot = playerViewRootObj.GetComponent<IPlayerViewRoot>();
            }
        }

        protected override void UpdateModel(U model, ref float timeTaken)
        {
            // While this object is inactive, indexed updates are dropped rather than queued.
            if (!gameObject.activeSelf)
            {
                return;
            }

            var view = GetView(model.index);
            if (view != null)
            {
                if (view is IScheduleable && schedulerGroup != null)
                {
                    (view as IScheduleable).SetScheduler(schedulerGroup.GetScheduler(model.index.ToString()));
                }
                view.UpdateModel(model.model);
            }
        }

        protected override void UpdateModel(PlayerSeatModel model, ref float timeTaken)
        {
            mSeatModel = model;
        }

        ModelingViewObservable<T> GetView(int index)
        {
            // Falls back to the shared hub when no root was set in Awake or through
            // SetPlayerViewRoot.
            var viewRoot = PlayerViewRoot ?? PlayerViewHub.Instance;
            var parent = viewRoot?.getPlayerViewRoot(mSeatModel, index);
            // The parent is looked up on every call, but a cached view keeps the parent and
            // position it got when it was created.
            if (parent == null)
            {
                DebugWrapper.LogErrorFormat("#AttachPlayerViewHub# no player view found! instance:{0}, index:{1}", GetType(), index);
                return null;
            }
            ModelingViewObservable<T> view = null;
            if (!views.TryGetValue(index, out view))
            {
                var prefab = GetPrefab();
                view = Instantiate(prefab);
                view.transform.SetParent(parent);
                view.transform.localScale = prefab.transform.localScale;
                view.transform.localRotation = prefab.transform.localRotation;
                view.transform.localPosition = Vector3.zero;
                view.gameObject.SetActive(true);


                views.Add(index, view);

                var targetConfig = config.GetConfigByIndex(mSeatModel, index);
                if (targetConfig != null)
                {
                    var viewTransform = view.transform as RectTransform;
                    // Centring both anchors makes anchoredPosition an offset from the parent's
                    // centre, so a config position of (0, 40) sits 40 units above it.
                    viewTransform.anchorMax = viewTransform.anchorMin = Vector2.one * 0.5f;
                    viewTransform.anchoredPosition = targetConfig.localPosition;
                }
            }
            return view;
        }

        // TOOLS
        [ClickMe]
        void Test_ClearAll()
        {
            // Destroys every cached view, so the next update for an index builds a fresh one.
            views.ForEach(v => Destroy(v.Value.gameObject));
            views.Clear();
        }

        public void SetPlayerViewRoot(IPlayerViewRoot playerViewRoot)
        {
            PlayerViewRoot = playerViewRoot;
        }
    }
}
