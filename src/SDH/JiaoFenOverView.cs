/*
 * Each time its empty model is applied, deactivates every configured object and then re-enables
 * interaction on the room player info manager, which GameOverView switches off.
 */
using UnityEngine;

using Common;
using Components;

namespace SDH
{
    public class JiaoFenOverView : ModelingViewInTime<JiaoFenOverView.Model>
    {
        // 叫分结束隐藏的对象列表
        [SerializeField] GameObject[] m_HideObjs;
        [SerializeField] RoomPlayerInfoManager m_RoomPlayerInfoMgr;
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            HideObjs();
            m_RoomPlayerInfoMgr.Interactable = true;
        }
        private void HideObjs()
        {
            for (int i = 0; i < m_HideObjs.Length; i++)
                m_HideObjs[i].SetActive(false);
        }
        public class Model
        {
        }
    }
}
