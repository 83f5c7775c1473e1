/*
 * View whose only effect, each time its empty model is applied, is switching off interaction on
 * the room player info manager.
 */
using UnityEngine;

using Common;
using Components;

namespace SDH
{
    public class GameOverView : ModelingViewInTime<GameOverView.Model>
    {
        // 结算画面按钮不可点击
        [SerializeField] RoomPlayerInfoManager m_RoomPlayerInfoMgr;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_RoomPlayerInfoMgr.Interactable = false;
        }
        public class Model
        {
        }
    }
}
