/*
 * Same flow as JiaoFenOverView: applying its empty model deactivates each configured object, then
 * makes the room player info manager interactive again.
 */
using UnityEngine;
using Components;

namespace SDH
{
    public class JiaoZhuOverView : ModelingViewInTime<JiaoZhuOverView.Model>
    {
        // 叫主结束隐藏的对象列表
        [SerializeField] GameObject[] m_HideObjs;
        [SerializeField] Common.RoomPlayerInfoManager m_RoomPlayerInfoMgr;
        /// <summary>
        /// The model carries no data; only its arrival matters.
        /// </summary>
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
