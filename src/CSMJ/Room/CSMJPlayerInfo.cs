/*
 * Adds piao and QiShouHu flags to a player's info panel. Both are switched off on Awake and again
 * when the player leaves. Each flag is optional, so updates are skipped while it is unassigned.
 */
using Components.Attributes;
using Components.PlayerInfo;
using Mahjong;
using UnityEngine;

namespace CSMJ.Room
{
    [AllowNone]
    public class CSMJPlayerInfo : MahjongPlayerInfo
    {
        [SerializeField]
        private GameObject flagPiao;
        [SerializeField]
        private GameObject flagQiShouHu;
        protected override void Awake()
        {
            base.Awake();
            UpdatePiaoStatus(false);
            UpdateQiShouHuStatus(false);
        }
        public void UpdatePiaoStatus(bool isPiaoOn)
        {
            if (flagPiao != null)
            {
                flagPiao.SetActive(isPiaoOn);
            }
        }
        public void UpdateQiShouHuStatus(bool isQiShouHu)
        {
            if (flagQiShouHu != null)
            {
                flagQiShouHu.SetActive(isQiShouHu);
            }
        }

        /// <summary>
        /// Flags are cleared after the base leave handling, so the seat shows no stale status.
        /// </summary>
        public override void PlayerOut()
        {
            base.PlayerOut();

            UpdatePiaoStatus(false);
            UpdateQiShouHuStatus(false);
        }
    }
}
