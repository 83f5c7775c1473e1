/*
 * Fills one server entry in a room list from a GameServerViewModel: name, bet, a player-count fill
 * bar, a click callback and a remaining-time flag, optionally playing a show animation. The model
 * is kept in Data, so the click receiver can read which server was chosen.
 */
using System;
using Components.AnimationTool;
using Components.UI;
using Components.User;
using Components.UserStoreInfo;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Svc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.GameEntrance {
    /// <summary>
    /// 包厢界面上的场次单项
    /// </summary>
    public class GameServerView : MonoBehaviour {
        [SerializeField]
        private Text textName;

        [SerializeField]
        private Text textBet;

        [SerializeField]
        private Image imagePersonCount;

        [SerializeField]
        private Button buttonPersonCount;

        [SerializeField]
        private FlagView textRemainTime;

        /// <summary>
        /// 限时1296000000毫秒，
        /// 15天,
        /// </summary>
        private const long MaxRemainToShow = 1296000000L;

        [SerializeField]
        private Animator animator;

        public Transform SelectedRoot;

        public GameServerViewModel Data { get; private set; }

        public void UpdateServer(GameServerViewModel model, Action<GameServerView> onClickServer, bool playAnim) {
            Data = model;
            var serverData = model.ServerData;
            textName.text = serverData.name;
            textBet.text = serverData.betCount.ToString();
            imagePersonCount.fillAmount = GameBase.GameBaseFuncs.GetMapUserCount(serverData.playerMax, serverData.playerCount, 150, 0.4f);
            // Listeners are cleared before adding, so reusing this entry for another model does
            // not stack click callbacks.
            buttonPersonCount.onClick.RemoveAllListeners();
            buttonPersonCount.onClick.AddListener(() => { onClickServer.Invoke(this); });
            ShowRemainTime(model.ExpiredAt);
            if (playAnim) {
                animator.SetTrigger(AnimatorHash.Show);
            }
        }

        private void ShowRemainTime(long expiredAt) {
            // Remaining time is measured against the prop server's clock, not the device clock.
            // The flag shows only when the value is known and strictly between 0 and
            // MaxRemainToShow. E.g. 3600000 ms shows, while null, 0, expired or 20 days hide it.
            var remaining = ExtendUserItem.GetRemainTime(expiredAt, App.database.NowMsInPropSvr);
            var show = remaining != null
                       && remaining.Value > 0
                       && remaining.Value < MaxRemainToShow;
            textRemainTime.Show(show);
            if (show) {
                // This cast is reached only when remaining has a value.
                textRemainTime.Show(((long)remaining).ToTimeString());
            }
        }
    }
}
