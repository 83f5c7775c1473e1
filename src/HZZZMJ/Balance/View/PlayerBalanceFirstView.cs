/*
 * Plays one player's balance reveal as a coroutine. It builds the winning hand and then queues, in
 * one DOTween sequence tagged with this component, the hand's show tween, the score-detail window
 * sized to the win styles, the total score and the share button. Reset kills that sequence by id
 * and returns the hand, every detail window and both animations to their hidden state.
 * HZMJPlayerBalance carries the data the reveal reads.
 */
using Components.Balance;
using Components.PlayerInfo;
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Mahjong;
using UnityEngine.UI;
using Components.UIAnimation;
using Mahjong.Balance;

namespace HZZZMJ.Balance.View
{
    public class PlayerBalanceFirstView : PlayerBalanceInfoView
    {
        [SerializeField]
        private TileHandAnim tileHandAnim;

        [SerializeField]
        private BalanceFirstScoreDetailWindow[] scoreDetailWindows;

        [SerializeField]
        private Text totalScore;
        [SerializeField]
        private UIAnimationInOutPlaylist totalScoreAnim;

        [SerializeField]
        private UIAnimationInOutPlaylist shareBtnAnim;

        [SerializeField]
        private float keepTime = 1.5f;

        public override IEnumerator Show(PlayerBalance balanceInfo, PlayerInfoModel playerInfo)
        {
            HZMJPlayerBalance myBalanceInfo = balanceInfo as HZMJPlayerBalance;

            var seq = DOTween.Sequence().SetId(this);
            // 先展示手牌
            tileHandAnim.MakeWinHand(myBalanceInfo.handGroups, myBalanceInfo.handTileCodes, HZTileFXSetter);
            seq.Append(tileHandAnim.ShowWinHandCo());

            // 展示胡牌方法
            var winWindow = scoreDetailWindows.First(win => win.scoreDetailTexts.Length == myBalanceInfo.winStyleInfos.Count);
            seq.Append(winWindow.Show(myBalanceInfo.winStyleInfos, myBalanceInfo.isShaGui));
            // The total is written by a callback inside the sequence, so the text changes only
            // when playback reaches this point, just before the total animates in.
            seq.AppendCallback(
                () =>
                {
                    totalScore.text = myBalanceInfo.totalScore.ToString();
                });
            seq.Append(totalScoreAnim.PlayIn().tween);
            seq.Append(shareBtnAnim.PlayIn().tween);
            // The coroutine waits for the sequence's full length plus keepTime; with a 3-second
            // sequence and the default 1.5, the caller resumes after 4.5 seconds.
            yield return new WaitForSeconds(seq.Duration() + keepTime);
        }

        private void HZTileFXSetter(Tile tile)
        {
            // 红中作为财神高亮显示
            int caishenCode = 32;
            // Only tiles whose code matches the caishen constant get the laizi highlight; other
            // tiles are left as they are.
            if (tile.Code == caishenCode)
            {
                TileHighlightView.SetLaiziFx(tile, true);
            }
        }

        [Cheers.ClickMe]
        public override void Reset()
        {
            DOTween.Kill(this);

            tileHandAnim.ResetWinHand();

            // 重置每个详情窗口
            scoreDetailWindows.ForEach(win => win.Reset());

            totalScoreAnim.PlayOut();
            shareBtnAnim.PlayOut();
        }
    }


    [System.Serializable]
    public class HZMJPlayerBalance : PlayerBalance
    {
        public int birdScore;
        public int gangScore;
        public bool isShaGui;
        public int totalScore;
        public bool isPao;
        public bool isZimo;
        /// <summary>
        /// 胡法详情
        /// </summary>
        public List<WinStyleInfo> winStyleInfos = new List<WinStyleInfo>();
        public HandGroupInfo[] handGroups;
        public int[] handTileCodes;
    }
}
