/*
 * Settlement screen for an SDH hand. BalanceViewBase receives a BalanceModel, wires the next-game
 * and return buttons, hides the UI camera and listed objects, and fills in the ask score,
 * multiplier and rank animation. It then builds one show sequence that fades in and animates score
 * and tax, and the subclass appends the dealer and player entries to that sequence. Closing, by
 * button or timeout, fades out, restores camera and objects, resets avatars and runs the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Components;
using Components.PlayerInfo;
using Components.Avatar;
using GameBase;
using Components.UI;
using Components.Cam;
using Common;
using DG.Tweening;
using System.Linq;
using Components.Effects;
using GameBase;
using Components.UI.VersusScreen;
using ChinesePokerAI;
using UnityEngine.UI;

namespace SDH.View
{
    public class BalanceView : BalanceViewBase
    {
        [SerializeField] RectTransform _winnerRoot;
        [SerializeField] RectTransform _loserRoot;
        [SerializeField] BalanceInfo _dealer;
        [SerializeField] BalanceInfo[] _players;
        [SerializeField] RectTransform _playersRoot;
        [SerializeField] GameObject _dealerGiveupRoot;

        [TestModel("")]
        public BalanceModel testModel;

        /// <summary>
        /// Dealer and player tweens are joined, so they run together after the base sequence's
        /// fade-in and tax steps.
        /// </summary>
        protected override void DoUpdateModel(BalanceModel model, Sequence showTween)
        {
            showTween.Append(UpdateDealer(model.dealerInfo, model.isDealerWin, model.isDealerGiveup))
                .Join(UpdatePlayers(model.playerInfos, !model.isDealerWin));
        }

        private Tween UpdateDealer(BalanceModel.Info dealerInfo, bool isWinner, bool isGiveup)
        {
            // The dealer entry moves under the winner root when the dealer won and under the loser
            // root otherwise; the players go to the opposite root.
            MoveToRect(_dealer.transform as RectTransform, isWinner ? _winnerRoot : _loserRoot);
            UpdateAvatar(dealerInfo, _dealer, isWinner, true, false);
            if (_dealerGiveupRoot != null)
                _dealerGiveupRoot.SetActive(isGiveup);
            return _dealer.UpdateInfo(dealerInfo, isWinner);
        }

        private Tween UpdatePlayers(BalanceModel.Info[] playerInfos, bool isWinner)
        {
            // The players move as one group because their shared root is reparented.
            MoveToRect(_playersRoot, isWinner ? _winnerRoot : _loserRoot);
            var seq = DOTween.Sequence();
            // Iterates over the configured entries, so playerInfos needs at least _players.Length
            // items or the indexing throws.
            for (int i = 0; i < _players.Length; i++)
            {
                var player = _players[i];
                var info = playerInfos[i];
                UpdateAvatar(info, player, isWinner, false, false);
                seq.Join(player.UpdateInfo(info, isWinner));
            }
            return seq;
        }

        /// <summary>
        /// Reparenting with worldPositionStays false keeps the local layout values, then the
        /// anchored position is zeroed so the rect sits on the target's anchor.
        /// </summary>
        private void MoveToRect(RectTransform movedRect, RectTransform to)
        {
            movedRect.SetParent(to, false);
            movedRect.anchoredPosition = Vector2.zero;
        }
    }

    [EventQueueMessage(EventQueueId.View, "game.sdh.view")]
    // 输入
    [Serializable]
        public class BalanceModel
        {
            /// <summary>
            /// BalanceViewBase reads tax, askScore, gotScore, multiplier, rank, level, isSelfWin,
            /// voice and the three callbacks; BalanceView reads dealerInfo, playerInfos,
            /// isDealerWin and isDealerGiveup.
            /// </summary>
            public long tax;
            public Info dealerInfo;
            public Info[] playerInfos;
            public int askScore;
            public int gotScore;
            public int multiplier;
            public ScoreRank rank;
            public int level;
            public bool isDealerWin;
            public bool isDealerGiveup;
            public bool isSelfWin;
            public bool isSelfBigWin;
            public TSeatType selfSeatType;
            public PlayerVoiceInfo voice;
            /// <summary>
            /// Stored as the callback for the parameterless Close and for the auto-close timeout.
            /// </summary>
            public Action afterBalance;
            /// <summary>
            /// Null hides the next-game button; otherwise clicking it closes the screen and runs
            /// this callback after the fade-out.
            /// </summary>
            public Action onClickNextGame;
            /// <summary>
            /// Null hides the return button; clicking it calls this callback directly without
            /// closing the screen.
            /// </summary>
            public Action onClickReturn;

            [Serializable]
            public class Info
            {
                public TSeatType seat;
                public PlayerInfoViewModel playerInfo;
                public PlayerInfoChangesModel changes;
                public bool isWinner;
                public bool isBigWin;
            }
        }

        public abstract class BalanceViewBase : ModelingViewInTime<BalanceModel>
        {
            [SerializeField] Components.Effects.FadeInOutEffect _view;

            [Header("多少秒后自动关闭")]
            [SerializeField] float _autoCloseTime = 10;
            [Header("必须等待多少秒后才能点击继续")]
            [SerializeField] float _forceWaitTime = 0;

            [Header("各种节点绑定")]
            [SerializeField] Text _txtAskScore;
            [SerializeField] Image _imgMultiplier;
            [SerializeField] Text _textMultiplier;
            [SerializeField] GotScoreBoard _gotScoreBoard;
            [SerializeField] DigitSprite _numTax;
            [SerializeField] Button _btnClose;
            [SerializeField] GameObject _goCloseTip;
            [SerializeField] Components.UI.VersusScreen.VersusScreenRenderer _avatarRenderer;
            [SerializeField] RenderTexture[] _avatarTextures;
            [SerializeField] Sprite[] _multiplierSprites;
            [SerializeField] RankAnim[] _rankAnims;

            public GameObject[] _hiddenObjects;//隐藏相机时遮罩的对象 
            public FlagView btnNextGame;
            public FlagView btnReturn;

            /// <summary>
            /// The running show sequence and the two timers; ResetTweenAndCoroutine stops them
            /// before a new model is shown and when closing.
            /// </summary>
            private Sequence _showTween;
            private Coroutine _autoCloseCoroutine;
            private Coroutine _forceWaitCoroutine;
            private Action _afterCallback;

            protected override void UpdateModel(BalanceModel model, ref float timeTaken)
            {
                if(btnNextGame != null)
                {
                    btnNextGame.Show(model.onClickNextGame != null)
                            .SetSingleListener(() => Close(model.onClickNextGame))
                            .Show("");
                }

                if(btnReturn != null)
                {
                    btnReturn.Show(model.onClickReturn != null)
                        .SetSingleListener(() => model.onClickReturn());
                }

                // Kept so the auto-close timer and Close() use the latest model's callback.
                _afterCallback = model.afterBalance;

                // The UI camera is turned off while this screen is shown. Close turns it back on
                // with ToggleHiddenObjects(true).
                ToggleHiddenObjects(false);

                // 四打红额外的文本
                _txtAskScore.text = model.askScore.ToString();
                UpdateRankAnim(model.rank, model.level, model.isSelfWin, model.voice);
                if (_imgMultiplier != null)
                {
                    // The multiplier is 1-based into the sprite list: multiplier 2 uses sprite 1,
                    // while zero, negative or too-large values hide the image.
                    if (model.multiplier > 0 && model.multiplier <= _multiplierSprites.Length)
                    {
                        _imgMultiplier.sprite = _multiplierSprites[model.multiplier - 1];
                        _imgMultiplier.gameObject.SetActive(true);
                    }
                    else
                        _imgMultiplier.gameObject.SetActive(false);
                }
                if(_textMultiplier != null)
                    _textMultiplier.text = model.multiplier + "倍";

                // The old sequence is killed and the timers stopped first, so a second model does
                // not leave an earlier close timer or tween running.
                ResetTweenAndCoroutine();
                // Fades in first; the got-score update fires when the fade ends, and the tax count
                // starts at the same moment.
                _showTween = DOTween.Sequence()
                    .Append(_view.FadeIn())
                    .AppendCallback(() => UpdateGotScore(model.gotScore, model.rank))
                    .Join(UpdateTax(model.tax));
                
                // The subclass appends its own tweens to this same sequence, so they follow the
                // tax step.
                DoUpdateModel(model, _showTween);
                // Both timers start together: the screen closes after _autoCloseTime seconds, and
                // the close button unlocks after _forceWaitTime seconds.
                _autoCloseCoroutine = StartCoroutine(CoAutoClose());
                _forceWaitCoroutine = StartCoroutine(CoForceWait());
            }

            private Tween UpdateTax(long tax)
            {
                // Reset to 0 so the tax counts up from zero.
                _numTax.Value = 0;
                return UIUtility.PlayNumberAnimationByTicks(_numTax, tax).tween;
            }

            protected virtual void UpdateGotScore(int gotScore, ScoreRank rank)
            {
                if (_gotScoreBoard == null)
                    return;
                var sbModel = new ScoreView.GotScoreModel() {  score = gotScore, rank = rank, isRankChanged = true, isHistory = false};
                _gotScoreBoard.UpdateModel(sbModel);
            }

            private void UpdateRankAnim(ScoreRank rank, int level, bool isSelfWin, PlayerVoiceInfo voice)
            {
                foreach (var ra in _rankAnims)
                    ra.AnimRoot.SetActive(false);

                // When nothing matches, FirstOrDefault on this struct array yields a default entry
                // with a null AnimRoot, which the next check catches; when several match, the
                // first wins.
                var ranka = _rankAnims.FirstOrDefault(ra => { return ra.IsMatch(rank, level); });
                if (ranka.AnimRoot == null)
                    return;
                ranka.AnimRoot.gameObject.SetActive(true);
                // Sounds play only when a matching animation was found.
                SDHAudioSourceMgr.Instance.PlayBalanceSfx(isSelfWin);
                SDHAudioSourceMgr.Instance.PlayScoreRank(rank, level, voice);
            }

            protected void UpdateAvatar(BalanceModel.Info info, BalanceInfo player, bool isWinner, bool isDealer, bool avatarOnly)
            {
                var tex = GetAvatarTexture(info.seat);
                // The halo decoration goes only to the dealer and only when avatarOnly is false;
                // BalanceView always passes false.
                player.SetAvatar(tex, isDealer && !avatarOnly ? VersusDecorations.Halo : VersusDecorations.None);

                // The seat type value indexes the renderer's avatars; each avatar is seated at
                // once and its camera switched on before the win or defeat animation.
                _avatarRenderer.Avatars.Avatars[(int)info.seat].anim.GotoSitDownQuickly();
                _avatarRenderer.Avatars.SetCameraActive(true, (int)info.seat);

                PlayCharacterAnim(_avatarRenderer.Avatars.Avatars[(int)info.seat], isWinner);
            }

            private RenderTexture GetAvatarTexture(TSeatType seat)
            {
                return _avatarTextures[(int)seat];
            }

            private void PlayCharacterAnim(AvatarPlayer avatar, bool isWinner)
            {
                if (avatar != null)
                {
                    if (isWinner)
                        avatar.PlayGeneralVictory(true);
                    else
                        avatar.PlayGeneralDefeat(true);
                }
            }

            public void Close()
            {
                Close(_afterCallback);
            }

            protected virtual void DoClose()
            {
            }

            /// <summary>
            /// Order: subclass hook, camera and hidden objects back on, timers and show tween
            /// stopped, then fade out. Avatars are reset and the callback runs only once the fade
            /// completes, so a null callback just closes the screen.
            /// </summary>
            public void Close(Action afterCallback)
            {
                DoClose();
                ToggleHiddenObjects(true);

                ResetTweenAndCoroutine();
                _view.FadeOut().OnComplete(() => {
                    ResetAvatars();
                    if (afterCallback != null)
                        afterCallback();
                });
                // The buttons are disabled at once so they cannot fire again during the fade-out.
                if (btnNextGame != null)
                    btnNextGame.Show(false);
                if (_btnClose != null)
                    _btnClose.interactable = false;
            }

            private IEnumerator CoAutoClose()
            {
                yield return new WaitForSeconds(_autoCloseTime);
                Close(_afterCallback);
            }

            private void ResetTweenAndCoroutine()
            {
                if (_showTween != null)
                {
                    _showTween.Kill();
                    _showTween = null;
                }
                if (_autoCloseCoroutine != null)
                    StopCoroutine(_autoCloseCoroutine);
                if (_forceWaitCoroutine != null)
                    StopCoroutine(_forceWaitCoroutine);
            }

            /// <summary>
            /// Locks the close button and hides its tip for _forceWaitTime seconds, then unlocks
            /// both; _btnClose and _goCloseTip must be assigned, since they are not null-checked
            /// here.
            /// </summary>
            IEnumerator CoForceWait()
            {
                _btnClose.interactable = false;
                _goCloseTip.SetActive(false);
                yield return new WaitForSeconds(_forceWaitTime);

                _goCloseTip.SetActive(true);
                _btnClose.interactable = true;
            }

            /// <summary>
            /// Turns the avatar cameras off and stands every avatar back up; skipped when no
            /// renderer is assigned.
            /// </summary>
            private void ResetAvatars()
            {
                if (_avatarRenderer == null)
                    return;

                var rpa = _avatarRenderer.Avatars;
                rpa.SetCameraActive(false, -1);
                foreach (var av in rpa.Avatars)
                    av.anim.GotoStandingQuickly();
            }

            protected void ToggleHiddenObjects(bool isVisible)
            {
                // The UI camera is toggled even when no hidden objects are set, and null entries
                // in the list are skipped.
                SingletonSceneMonoBehaviour<CameraManager>.FindInstance.UICamera.enabled = isVisible;
                if (_hiddenObjects == null)
                    return;

                foreach (var obj in _hiddenObjects)
                    if (obj != null)
                        obj.SetActive(isVisible);
            }

            /// <summary>
            /// Called after the shared sequence is built; BalanceView adds its tweens to showTween,
            /// so closing kills them along with the rest.
            /// </summary>
            protected abstract void DoUpdateModel(BalanceModel model, Sequence showTween);
        }
}
