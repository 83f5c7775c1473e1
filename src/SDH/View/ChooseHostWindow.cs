/*
 * Turns the five host buttons into a delayed callback: each suit button passes its suit, the
 * no-suit button passes chtHost, and the stored callback is invoked pressDelayInvokeSec later
 * through a coroutine.
 */
using System;
using Components;
using ChinesePokerAI.SDH;
using UnityEngine;
using UnityEngine.UI;

namespace SDH.View
{
    public class ChooseHostWindow : MonoBehaviour
    {
        private Action<TCardHostType> m_Callback;
        
        [SerializeField]
        private float pressDelayInvokeSec;

        [SerializeField] private bool playClickAudio;

        #region ui事件

        public void OnBtnHeartClick()
        {
            Callback(TCardHostType.chtHeart);
        }

        public void OnBtnSpadeClick()
        {
            Callback(TCardHostType.chtSpade);
        }

        public void OnBtnDiamondClick()
        {
            Callback(TCardHostType.chtDiamond);
        }

        public void OnBtnClubClick()
        {
            Callback(TCardHostType.chtClub);
        }

        public void OnBtnNoneClick()
        {
            Callback(TCardHostType.chtHost);
        }

        private void Callback(TCardHostType host)
        {
            if(m_Callback != null)
            {
                // The field is read when the delay ends, so a callback set during the delay is the
                // one that receives the choice.
                StartCoroutine(CoroutineAnimCreator.DelayAction(pressDelayInvokeSec,()=>
                {
                    m_Callback(host);
                }));
            }

            // Click audio plays at once, even when no callback is set.
            if (playClickAudio)
            {
                SDHAudioSourceMgr.Instance.PlayChooseHostClick();    
            }
        }

        #endregion
        #region 公有方法

        public void SetCallback(Action<TCardHostType> callback)
        {
            m_Callback = callback;
        }

        #endregion
    }
}
