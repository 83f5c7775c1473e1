/*
 * Shows a per-seat QiShouHu marker. A reset model hides the markers, and any other model shows the
 * marker of its wind. Init collects one child named by viewPath under each of the first
 * playerCount children of a transform.
 */
using Common;
using Components;
using Components.Attributes;
using Components.PlayerInfo;
using CSMJ.Messages;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    public class QiShouHuUiView : ModelingViewInTime<QiShouHuModel>, IPlayerInfoSubView
    {
        [Header("人物信息归一化的初始化：")]
        [SerializeField] private string viewPath = "QiShouHu";
        // 开牌胡对象
        [SerializeField] private GameObject[] m_QiShouHuObjs;
        
        protected override void UpdateModel(QiShouHuModel model, ref float timeTaken)
        {
            if (model.reset)
            {
                // Walks enum values from South to West inclusive, so the array needs an entry at
                // every integer index in that range.
                for (WindDirection wind = WindDirection.South; wind <= WindDirection.West; wind++)
                {
                    m_QiShouHuObjs[(int)wind].SetActive(false);
                }
                timeTaken = 0f;
                return;
            }

            recvKaiPaiHu(model);
        }

        public void recvKaiPaiHu(QiShouHuModel msg)
        {
            m_QiShouHuObjs[(int)msg.wind].SetActive(true);
        }

        public virtual void Init(Transform trans, int playerCount)
        {
            m_QiShouHuObjs = new GameObject[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                m_QiShouHuObjs[i] = trans.GetChild(i).Find(viewPath).gameObject;
            }
        }
    }
}
