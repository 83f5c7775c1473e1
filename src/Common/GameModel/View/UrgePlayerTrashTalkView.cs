/*
 * Lets the player double-click another seat to urge it, and shows or hides those click regions by
 * model. The triggers either come from the serialized array, wired in Awake, or, when
 * isInPlayerScene is set, are built by Init from a seat hierarchy. Each trigger reports its own
 * index to the current model's urgePlayerAction. Trigger 0 is always disabled after an update.
 */
using DG.Tweening;
using Components;
using System;
using Components.PlayerInfo;
using UnityEngine;
namespace Common.GameModel.View
{
    /// <summary>
    /// 催牌和人物信息的跟踪视图
    /// </summary>
    public class UrgePlayerTrashTalkView : ModelingViewInTime<UrgePlayerTrashTalkView.Model>, IPlayerInfoSubView
    {
        [Serializable]
        [GameBase.EventQueueMessage("", "game.common.view")]
        public class Model
        {
            /// <summary>
            /// In a player scene this toggles the click regions; otherwise it toggles the whole
            /// view.
            /// </summary>
            public bool isShow;
            /// <summary>
            /// Receives the view index of the seat that was double-clicked.
            /// </summary>
            public Action<int> urgePlayerAction;
        }
        /// <summary>
        /// Chooses the setup path: false wires the serialized triggers in Awake, true leaves wiring
        /// to Init.
        /// </summary>
        [SerializeField]
        private bool isInPlayerScene = false;

        [SerializeField]
        private float maxClickIntervalInSecond = 0.3f;

        [Header("人物信息归一化的初始化：")]
        [SerializeField]
        private string viewPath = "UrgeRegion";
        [SerializeField]
        private DoubleClickEventTrigger[] doubleClickTriggers;

        private Action<int> urgePlayerAction;

        void Awake()
        { 
            // Regions start hidden, and the first UpdateModel reveals them.
            if (!isInPlayerScene)
            {
                AddClickListener();
                ResetClickRegion();
            }
        }

        void AddClickListener()
        {
            for (int i = 0; i < doubleClickTriggers.Length; i++)
            {
                doubleClickTriggers[i].maxClickIntervalInSecond = maxClickIntervalInSecond;
                // The loop variable is copied so each listener keeps its own index; capturing i
                // directly would give every listener the final value.
                int playerViewIndex = i;
                doubleClickTriggers[i].OnDoubleClick.AddListener(() =>
                {
                    OnPlayerDoubleClick(playerViewIndex);
                });
            }
        }

        void ResetClickRegion()
        {
            // Deactivates every trigger, including index 0.
            doubleClickTriggers.ForEach(x => x.gameObject.SetActive(false));
        }

        void UpdateClickRegion(bool isShow)
        {
            doubleClickTriggers.ForEach(x => x.gameObject.SetActive(isShow));
            // 自己不点，只作为显示
            doubleClickTriggers[0].gameObject.SetActive(false);
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // In a player scene the view stays active and only the click regions follow isShow.
            if (isInPlayerScene)
            {
                gameObject.SetActive(true);
                UpdateClickRegion(model.isShow);
            }
            else
            {
                gameObject.SetActive(model.isShow);
                UpdateClickRegion(true);
            }
            // Stored so double-clicks use the latest model's action; before any model arrives,
            // clicks do nothing.
            urgePlayerAction = model.urgePlayerAction;
        }

        public void OnPlayerDoubleClick(int playerViewIndex)
        {
            if (urgePlayerAction != null)
            {
                urgePlayerAction(playerViewIndex);
            }
        }

        /// <summary>
        /// Replaces the serialized triggers: child i's trigger is found at viewPath, so trans needs
        /// at least playerCount children; unlike Awake, regions are not hidden here.
        /// </summary>
        public virtual void Init(Transform trans, int playerCount)
        {
            doubleClickTriggers = new DoubleClickEventTrigger[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                doubleClickTriggers[i] = trans.GetChild(i).Find(viewPath).GetComponent<DoubleClickEventTrigger>();
            }
            AddClickListener();
        }
    }
}
