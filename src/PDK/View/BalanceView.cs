/*
 * Shows the end-of-round settlement screen. The panel plays in together with the tax figure and
 * every player's avatar, money and score animations, all joined into one DOTween sequence. The
 * continue button stays locked for _forceWaitTime, and the screen closes itself after
 * _autoCloseTime unless it is closed first. Close takes an action name, parses it to
 * PDKBalanceAction and passes it to the model's afterBalance callback. For Exit this happens at
 * once; for other actions it happens after the panel plays out. ResetTweenAndCoroutine is the
 * shared teardown, run before each show and before each non-Exit close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cheers;
using DG.Tweening;
using GameBase;
using Common;
using Components;
using UnityEngine;
using UnityEngine.UI;
using Common.GameModel;
using ChinesePokerAI;
using Components.UI.VersusScreen;
using Components.Avatar;
using GameBase.Online;

namespace PDK.View
{
    public class BalanceView : ModelingViewInTime<PDKBalanceModel>
    {
        [Header("多少秒后自动关闭")]
        [SerializeField]
        private float _autoCloseTime = 10;

        [SerializeField]
        private Components.UIAnimation.UIAnimationInOutPlaylist _view;

        [Header("必须等待多少秒后才能点击继续")]
        [SerializeField]
        private float _forceWaitTime;

        [Header("各种节点绑定")]
        [SerializeField]
        private DigitSprite _numTax;
        [SerializeField]
        private Button _btnClose;
        [SerializeField]
        private GameObject _goCloseTip;

        [Serializable]
        public class PlayerCompo
        {
            public Transform root;
            public VersusPiece avatar;
            public VersusInfo info;
            public DigitSprite moneyChange;
             public DigitSprite score;
        }

        [SerializeField]
        private PlayerCompo _selfCompo;

        [SerializeField]
        private PlayerCompo[] _otherCompos;

        [SerializeField]
        private GameObject _winEffectObj;

        [SerializeField]
        private GameObject _defeatEffectObj;

        [Header("界面设置")]
        [SerializeField]
        private int selfFontSize = 120;
        [SerializeField]
        private int otherFontSize = 80;

        [Header("形象设置")]
        [SerializeField]
        private Components.UI.VersusScreen.VersusScreenRenderer _avatarRenderer;

        [SerializeField]
        private RenderTexture[] _avatarTextures;

        #region 私有属性
        private Sequence _showTween;
        private Coroutine _autoCloseCoroutine;
        private Coroutine _forceWaitCoroutine;
        private Action<PDKBalanceAction> _afterCallback;
        #endregion

        #region 测试

        [TestModel]
        public PDKBalanceModel testModel;

        #endregion
        #region 视图接口实现

        protected override void UpdateModel(PDKBalanceModel model, ref float timeTaken)
        {
            _afterCallback = model.afterBalance;
            // Reports the forced wait as the time this update takes, which matches the button lock
            // in CoForceWait.
            timeTaken = _forceWaitTime;
            // Clears any previous show's tween and timers so that repeated updates do not stack.
            ResetTweenAndCoroutine();
            _view.gameObject.SetActive(true);

            // Join makes the tax animation run alongside the panel's play-in instead of after it.
            _showTween =
                DOTween.Sequence().Append(_view.PlayIn().tween).Join(UpdateTax(model.tax));
            // Counts only other players, so their slots fill from 0. With balances [other, self,
            // other], the others get 0 and 1, and the self entry ignores its index.
            int otherIndex = -1;
            foreach (var playerInfo in model.playerBalances)
            {
                if (!playerInfo.isSelf)
                {
                    otherIndex++;
                }
                // Each player's tween is joined too, so all slots animate in parallel with the
                // play-in.
                _showTween.Join(UpdatePlayerInfo(playerInfo, model.selfWin, otherIndex));
            }
            _autoCloseCoroutine = StartCoroutine(CoAutoClose());
            _forceWaitCoroutine = StartCoroutine(CoForceWait());
        }

        private Tween UpdateTax(long tax)
        {
            // Resets the display to 0 before animating it toward the tax value.
            _numTax.Value = 0;
            return UIUtility.PlayNumberAnimationByTicks(_numTax, tax, null, null, 0.01f, 1f).tween;
        }
        #endregion

        private Tween UpdatePlayerInfo(PDKBalanceModel.PlayerBalance info, bool isSelfWin, int index)
        {
            // index is read only for other players and must stay below _otherCompos.Length.
            var compo = info.isSelf ? _selfCompo : _otherCompos[index];
            bool isWinner = info.isWinner;
            UpdateAvatar(info, compo.avatar, isWinner);
            PlayPlayerEffect(info.isSelf, isSelfWin);

            return PlayMoneyAndExpChanges(info, compo, isWinner);
        }

        private void PlayPlayerEffect(bool isSelf, bool isSelfWin)
        {
            // Only the own player's entry switches the shared win or defeat effect, based on the
            // model's selfWin.
            if (isSelf)
            {
                _winEffectObj.SetActive(isSelfWin);
                _defeatEffectObj.SetActive(!isSelfWin);
            }
        }

        protected void UpdateAvatar(PDKBalanceModel.PlayerBalance info, VersusPiece avatar, bool isWinner)
        {
            // Each seat has its own render texture, indexed by seat value.
            var avatarTex = GetAvatarTexture((GameBase.TSeatType)info.seat);
            avatar.AvatarTexture = avatarTex;
            // Other players' avatars are snapped straight into the sitting pose before the result
            // animation plays.
            if (!info.isSelf)
            {
                _avatarRenderer.Avatars.Avatars[info.seat].anim.GotoSitDownQuickly();
            }
            _avatarRenderer.Avatars.SetCameraActive(true, info.seat);
            PlayCharacterAnim(_avatarRenderer.Avatars.Avatars[info.seat], isWinner, info.isSelf);
        }

        private RenderTexture GetAvatarTexture(TSeatType seat)
        {
            return _avatarTextures[(int)seat];
        }

        private void PlayCharacterAnim(Components.Avatar.AvatarPlayer avatar, bool isWinner, bool isSelf)
        {
            if (avatar != null)
            {
                if (isWinner)
                {
                    // Passes !isSelf, so the flag is true for other players and false for the own
                    // avatar.
                    avatar.PlayGeneralVictory(!isSelf, false);
                }
                else
                {
                    avatar.PlayGeneralDefeat(!isSelf);
                }
            }
        }

        private Tween PlayMoneyAndExpChanges(PDKBalanceModel.PlayerBalance info, PlayerCompo compo, bool isWinner)
        {
            compo.info.UpdateModel(info.info);

            if (compo.moneyChange.transform.parent == compo.info.transform)//如果MoneyChange显示在info上面
            {
                if (isWinner)
                {//把MoneyChange放到info列表下面，防止遮挡info中的昵称
                    compo.moneyChange.transform.SetAsLastSibling();
                }
                else
                {//把MoneyChange放到info列表上面，防止被info中其它东西遮挡
                    compo.moneyChange.transform.SetAsFirstSibling();
                }
            }

            // The font size is chosen by seat 0, not by isSelf.
            var fontsize = info.seat == 0 ? selfFontSize : otherFontSize;
            compo.moneyChange.NumText.fontSize = fontsize;
            compo.moneyChange.Value = 0;
            // A win of 0 is shown in NegativeColor. For winners, the money sound starts with this
            // tween and is switched off in its completion callback.
            var animMoneyChange = UIUtility.PlayNumberAnimationByTicks(compo.moneyChange, info.win, info.win > 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor, () =>
             {
                if (isWinner)
                 AudioSourceMgr.instance().ToggleMoneyChangeSfx(compo.moneyChange.GetComponent<AudioSource>(), false);
             }, 0.01f, 2f);
            var animScore = UIUtility.PlayNumberAnimationByTicks(compo.score, info.fan, info.fan > 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor, null, 0.01f, 2f);
            return 
                DOTween.Sequence()
                       .Append(animMoneyChange.tween.OnStart(() =>
                        {
                            if (isWinner)
                                AudioSourceMgr.instance().ToggleMoneyChangeSfx(compo.moneyChange.GetComponent<AudioSource>(), true);
                        }))
                       .Join(animScore.tween)
                       .AppendCallback(() =>
                        {
                            // After both counts finish, the info panel shows the detailed changes.
                            // The time returned by UpdateModel is added to the money animation's
                            // duration.
                            animMoneyChange.duration += compo.info.UpdateModel(info.changes);
                        });
        }

        #region 窗口交互
        public void Close(string action)
        {
            // Enum.Parse throws for any name that is not a PDKBalanceAction member.
            PDKBalanceAction pbAction = (PDKBalanceAction)Enum.Parse(typeof(PDKBalanceAction), action);
            // Exit hands control back at once without playing out. The panel, the show tween and
            // the force-wait timer are left as they are.
            if (pbAction == PDKBalanceAction.Exit)
            {
                if (_autoCloseCoroutine != null)
                {
                    StopCoroutine(_autoCloseCoroutine);
                    _autoCloseCoroutine = null;
                }
                if (_afterCallback != null)
                {
                    _afterCallback(pbAction);
                }
                return;
            }
            // Other actions stop the running show and play the panel out. Only when that completes
            // are the avatar cameras cleared, the panel hidden and the callback invoked.
            ResetTweenAndCoroutine();
            _view.PlayOut().tween.OnComplete(() =>
            {
                ResetAvatars();
                _view.gameObject.SetActive(false);
                if (_afterCallback != null)
                {
                    _afterCallback(pbAction);
                }
            });
        }

        private IEnumerator CoAutoClose()
        {
            // After _autoCloseTime (default 10 s), the screen closes with the None action.
            yield return new WaitForSeconds(_autoCloseTime);
            Close(PDKBalanceAction.None.ToString());
        }

        private void ResetTweenAndCoroutine()
        {
            if (_showTween != null)
            {
                _showTween.Kill();
                _showTween = null;
            }
            if (_autoCloseCoroutine != null)
            {
                StopCoroutine(_autoCloseCoroutine);
            }
            if (_forceWaitCoroutine != null)
            {
                StopCoroutine(_forceWaitCoroutine);
            }
        }

        private IEnumerator CoForceWait()
        {
            // Locks the button and hides the tip until the wait ends.
            _btnClose.interactable = false;
            _goCloseTip.SetActive(false);
            yield return new WaitForSeconds(_forceWaitTime);
            _goCloseTip.SetActive(true);
            _btnClose.interactable = true;
        }

        private void ResetAvatars()
        {
            _avatarRenderer.Avatars.SetCameraActive(false, -1);
        }
        #endregion
    }
}
