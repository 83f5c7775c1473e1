/*
 * Fills one server card with a server's name, multiple and occupancy, and reports clicks on it.
 * ResetSeverInfo stores the server and refreshes the widgets. DoButtonCliceEvent later raises
 * OnButtonClickEvent with that stored server, and does nothing until a server has been set.
 */
using GameBase;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common
{
    public class ServerInfoSprite : MonoBehaviour
    {
        public Text ServerName;
        public DigitSprite Bet;
        public Text LeastLimit;
        public Image PersonCount;
        /// <summary>
        /// Not serialized, so listeners are only added from code and the instance created here is
        /// kept.
        /// </summary>
        [System.NonSerialized]
        public TSelectServerEvent OnButtonClickEvent = new TSelectServerEvent();

        private TGameServerBase m_ServerInfo;

        const string csLeatMoeyTitle = "悟性要求：";



	    // Use this for initialization
	    void Start () {

	    }
    	
	    // Update is called once per frame
	    void Update () {
            
	    }

        #region Refresh ServerInfo

        /// <summary>
        /// Assumes m_ServerInfo is set; it is only called from ResetSeverInfo right after
        /// assignment.
        /// </summary>
        void UpdateInfo()
        {
            ServerName.text = m_ServerInfo.m_ServerName;
            // The multiple is cast to long for the digit display.
            Bet.Value = (long)m_ServerInfo.m_Multiple;
            // The occupancy bar's fill fraction comes from GetMapUserCount, using the server's max
            // and current player counts.
            PersonCount.fillAmount = GameBaseFuncs.GetMapUserCount(m_ServerInfo.m_MaxPerson, m_ServerInfo.m_CurPerson, 150, 0.4f);//人数柱；
        }

        public void ResetSeverInfo(TGameServerBase info)
        {
            m_ServerInfo = info;

            TextLog.writeLine(TLogType.ltLog, string.Format("ResetSeverInfo:{0}", info.m_ServerName));
            UpdateInfo();
        }
        #endregion

        #region UIEvent
        public void DoButtonCliceEvent()
        {
            if (m_ServerInfo != null && OnButtonClickEvent != null)
            {
                OnButtonClickEvent.Invoke(m_ServerInfo);
            }
        }
        #endregion
    }

    /// <summary>
    /// A concrete event type whose listeners receive the clicked server.
    /// </summary>
    public class TSelectServerEvent : UnityEvent<TGameServerBase>
    {
    }
}
