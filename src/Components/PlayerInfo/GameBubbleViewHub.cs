/*
 * Shows a chat bubble at a seat. Init builds one BubbleView per player from the children of a
 * given transform. Each GameBubbleModel then runs its optional start callback and asks the hub to
 * show its text at that seat for showDuration seconds. Init has to run before any model arrives,
 * because the bubbles array is created there.
 */
using UnityEngine;
using Components.UI;
using System;

namespace Components.PlayerInfo
{
    public class GameBubbleViewHub : ModelingViewInTime<GameBubbleModel>, IPlayerInfoSubView
    {
        [SerializeField]
        private BubbleViewHub m_GameBubbleViewHub;
        /// <remarks>
        /// 修改气泡在界面上显示的时间
        /// </remarks>
        [SerializeField]
        private float showDuration = 1f;
        [SerializeField, Header("人物信息归一化的初始化：")]
        private string viewPath = string.Empty;

        protected override void UpdateModel(GameBubbleModel model, ref float timeTaken)
        {
            if (model.startCallback != null)
                model.startCallback();
            m_GameBubbleViewHub.ShowBubble(model.seatIndex, model.info, showDuration);
        }

        public virtual void Init(Transform trans, int playerCount)
        {
            m_GameBubbleViewHub.bubbles = new BubbleView[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                // Child i of trans belongs to seat i, and viewPath is looked up relative to that
                // child.
                m_GameBubbleViewHub.bubbles[i] = trans.GetChild(i).Find(viewPath).GetComponent<BubbleView>();
            }
        }
    }

    [Serializable]
    public class GameBubbleModel
    {
        public int seatIndex;
        public string info;
        public Action startCallback;

        public GameBubbleModel(int seat, string info, Action callback = null)
        {
            seatIndex = seat;
            this.info = info;
            startCallback = callback;
        }
    }
}
