using Common;
using Components.PlayerInfo;
using GameBase;
using UnityEngine;

namespace Components.CountDown
{
    /// <summary>
    /// The scene's one countdown: hands Countdown/Stop/Clear, the peace flag and the seat model on
    /// to the countdown object placed under CountDownAnchor (set by UpdateCountdownGameObject).
    /// Without an object the calls do nothing.
    /// </summary>
    public class GlobalCountdownManager : SingletonSceneMonoBehaviour<GlobalCountdownManager>
    {
        [SerializeField]
        private Transform countDownAnchor;
        [SerializeField]
        private AbstractCountDown countdown;

        private bool m_isPeace;
        private PlayerSeatModel m_seatModel;

        public Transform CountDownAnchor
        {
            get { return countDownAnchor != null ? countDownAnchor : transform; }
        }

        /// <summary>
        /// Places a new countdown object under the anchor, in place of the one before.
        /// </summary>
        public void UpdateCountdownGameObject(GameObject countdownGameObj)
        {
            if (countdown != null && countdown.gameObject != countdownGameObj)
            {
                countdown.Clear();
            }
            countdown = countdownGameObj == null ? null : countdownGameObj.GetComponentInChildren<AbstractCountDown>(true);
            if (countdown == null)
            {
                return;
            }
            countdown.transform.SetParent(CountDownAnchor, false);
            countdown.IsPeace = m_isPeace;
            countdown.SetSeatModel(m_seatModel);
        }

        public GlobalCountdownManager SetPeace(bool isPeace)
        {
            m_isPeace = isPeace;
            if (countdown != null)
            {
                countdown.IsPeace = isPeace;
            }
            return this;
        }

        public GlobalCountdownManager SetSeatModel(PlayerSeatModel seatModel)
        {
            m_seatModel = seatModel;
            if (countdown != null)
            {
                countdown.SetSeatModel(seatModel);
            }
            return this;
        }

        public void Countdown(TSeatType st, float remainSec)
        {
            if (countdown != null)
            {
                countdown.Countdown(st, remainSec);
            }
        }

        public void Stop()
        {
            if (countdown != null)
            {
                countdown.Stop();
            }
        }

        public void Clear()
        {
            if (countdown != null)
            {
                countdown.Clear();
            }
        }
    }
}
