/*
 * Shows one team queue machine in one of three panels (not queued, queuing or matched), chosen by
 * the status in the model passed to RefreshModel. Both buttons report the last shown status to the
 * callback given to Init, so Init must run before any click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Model;
using Common.Network;
using FlagClient.Model;
using Generic;
using Generic.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Player = FlagClient.Model.Player;

namespace Components.Queue
{
    public class TeamQueueMachineView : MonoBehaviour
    {
        [SerializeField]
        private Button btnStart;
        [SerializeField]
        private Button btnCancel;
        [SerializeField]
        private JumpingSprites jumpingSprites;
        [SerializeField]
        private Text txtInfo;
        /// <summary>
        /// The format gets the queue count as {0} and the online count as {1}; the default text
        /// shows only {1}.
        /// </summary>
        [SerializeField]
        private string sInfo = "在线:{1}";
        [SerializeField]
        private Text txtSucc;
        /// <summary>
        /// {0} receives the matched players' names.
        /// </summary>
        [SerializeField]
        private string sSucc = "排队成功，请稍候\n您的牌友{0}正在赶来";
        [SerializeField]
        private GameObject rootInit;
        [SerializeField]
        private GameObject rootQueuing;
        [SerializeField]
        private GameObject rootQueueOK;
        [SerializeField]
        private int queueOKTimerSeconds;
        [SerializeField]
        private Color cHighlight;

        Action<Status> OnClick;
        Status status;

        private void Start()
        {
            // Both buttons send the same current status, and the callback decides what a click
            // means from it.
            btnStart.onClick.AddListener(() => OnClick(status));
            btnCancel.onClick.AddListener(() => OnClick(status));
        }

        public void Init(Action<Status> onClick)
        {
            OnClick = onClick;
        }

        public float RefreshModel(Model m)
        {
            // Clearing all panels first leaves only the panel for the current status visible, and
            // none at all for Hide.
            rootInit.SetActive(false);
            rootQueuing.SetActive(false);
            rootQueueOK.SetActive(false);

            switch (m.status)
            {
                case Status.NotInQueue:
                    rootInit.SetActive(true);
                    break;
                case Status.Queuing:
                    rootQueuing.SetActive(true);
                    jumpingSprites.Jumping = true;
                    jumpingSprites.ActiveNum = m.queueNum;
                    txtInfo.text = string.Format(sInfo, m.queueNum, m.onlineNum);
                    break;
                case Status.QueueSuccess:
                    rootQueueOK.SetActive(true);
                    // Players ["A", "B"] become each name wrapped in the highlight color, joined
                    // by "、"; a null array yields an empty string.
                    string joined = (m.players != null) ? string.Join("、", Array.ConvertAll(m.players, sin => UIUtils.WrapColor(sin, cHighlight))) : "";
                    txtSucc.text = string.Format(sSucc, joined);
                    break;
                case Status.Hide:
                    break;
            }

            status = m.status;

            // Always returns 0.
            return 0;
        }

    }
}
