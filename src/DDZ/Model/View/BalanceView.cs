/*
 * Shows the end-of-hand settlement screen: tax, called score, bomb and spring markers, and each
 * player's avatar, DaoFan marker, cap flag, money change and score change. UpdateModel stops any
 * earlier show and places the dealer and the farmers under the winner or loser area. It then
 * builds one DOTween sequence that joins the panel entrance, the tax count-up, the game-data
 * animation and a sub-sequence for each player. Two coroutines then start: one keeps the close
 * button locked for _forceWaitTime, the other calls Close after _autoCloseTime. Close plays the
 * exit animation, turns off the avatar cameras, hides the panel and calls the model's afterBalance
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Components.Avatar;
using Components.UI.VersusScreen;
using DG.Tweening;
using DDZ.UI;
using DDZ.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Components.UIAnimation;
using Components.UI.BezierCurve;
using DefaultNamespace;
using GameBase;
using JetBrains.Annotations;

namespace DDZ.Model.View {
    public class BalanceView : Components.ModelingViewInTime<BalanceModel> {
        [SerializeField]
        private UIAnimationInOutPlaylist _view;

        /// <summary>
        /// Seconds from UpdateModel until CoAutoClose calls Close, whether or not the player
        /// clicked first.
        /// </summary>
        [SerializeField]
        [Header("多少秒后自动关闭")]
        private float _autoCloseTime = 10;

        /// <summary>
        /// Besides locking the close button, this value is also reported as the view's timeTaken in
        /// UpdateModel.
        /// </summary>
        [SerializeField]
        [Header("必须等待多少秒后才能点击继续")]
        private float _forceWaitTime;
        
        
        [Header("各种节点绑定")]
        [SerializeField]
        private DigitSprite _numTax;
        [SerializeField]
        private Button _btnClose;
        [SerializeField]
        private GameObject _goCloseTip;

        [SerializeField]
        private Transform _winnerRect;
        [SerializeField]
        private Transform _loserRect;
        [SerializeField]
        private RectTransform _dealerRoot;
        [SerializeField]
        private RectTransform _playersRoot;

        /// <summary>
        /// 地主的显示信息
        /// </summary>
        [SerializeField]
        private PlayerCompo _dealerCompo;

        /// <summary>
        /// 三个农民的信息，传递方向从地主的上家到下家
        /// </summary>
        [SerializeField]
        private PlayerCompo[] _playerCompos;

        [SerializeField] 
        private GameObject _askedScoreSlot;
        [SerializeField] 
        private GameObject _bombCountSlot;
        [SerializeField] 
        private GameObject _springSlot;
        [SerializeField] 
        private Text _txtAskedScore;
        [SerializeField] 
        private UIAnimationPlaylist _askedScoreAnim;
        [SerializeField]
        private BombCount _bombCount;

        [Header("形象设置")]
        [SerializeField] 
        private VersusScreenRenderer _avatarRenderer;
        /// <summary>
        /// GetAvatarTexture indexes this array by the seat's int value, so it needs an entry for
        /// every seat that appears in a model.
        /// </summary>
        [SerializeField] 
        private RenderTexture[] _avatarTextures;

        [Header("界面设置")] 
        [SerializeField] 
        private int selfFontSize = 120;
        [SerializeField] 
        private int otherFontSize = 80;

        /// <summary>
        /// The sequence of the current show. ResetTweenAndCoroutine kills it, so a new model or
        /// Close does not leave the previous show running.
        /// </summary>
        private Sequence _showTween;
        private Coroutine _autoCloseCoroutine;
        private Coroutine _forceWaitCoroutine;
        /// <summary>
        /// Taken from the model on each UpdateModel and invoked only after the exit animation
        /// started by Close completes.
        /// </summary>
        private Action _afterCallback;
        
        [TestModel("")]
        public BalanceModel testModel;

        /// <summary>
        /// Scene bindings for one player's slot. daofanInfo and goFengDing may be left empty, and
        /// both are checked for null before use.
        /// </summary>
        [Serializable]
        public class PlayerCompo {
            public Transform root;
            public VersusPiece avatar;
            public VersusInfo info;
            public DigitSprite moneyChange;
            public DaoFanInfo daofanInfo;
            public GameObject goFengDing;
            public DigitSprite score;
        }

        protected override void UpdateModel(BalanceModel model, ref float timeTaken) {
            _afterCallback = model.afterBalance;
            // The forced wait, not the length of the animations, is reported as timeTaken.
            timeTaken = _forceWaitTime;
            // Kills a show that is still running and stops both timers from a previous model
            // before new ones start.
            ResetTweenAndCoroutine();

            _view.gameObject.SetActive(true);
            //播放一次胜利烟花的声音
            if (DDZAudioSourceMgr.Instance != null)
            {
                DDZAudioSourceMgr.Instance.PlayWinFireworks();
            }
            
            _showTween = DOTween.Sequence()
                .Append(_view.PlayIn().tween)
                .Join(UpdateTax(model.tax))
                .Join(UpdateGameData(model));

            // The dealer panel goes under the winner rect when the dealer won and under the loser
            // rect otherwise. The farmers' root always takes the other side, and both are
            // recentred after reparenting.
            _dealerRoot.SetParent(model.isDealerWin ? _winnerRect : _loserRect, false);
            _dealerRoot.anchoredPosition = Vector2.zero;
            _playersRoot.SetParent(model.isDealerWin ? _loserRect : _winnerRect, false);
            _playersRoot.anchoredPosition = Vector2.zero;
            // i is the position in playerInfos; UpdatePlayerInfo uses it to choose the farmer
            // slot.
            int i = 0;
            foreach (BalanceModel.Player playerInfo in model.playerInfos)
            {
                _showTween.Join(UpdatePlayerInfo(playerInfo, model.daofan, model.isDealerWin, i++));
            }

            // Both timers start only after the sequence is built. CoAutoClose calls Close even if
            // the sequence is still playing, and Close kills that sequence.
            _autoCloseCoroutine = StartCoroutine(CoAutoClose());
            _forceWaitCoroutine = StartCoroutine(CoForceWait());
        }

        /// <summary>
        /// Sets the digits to 0, counts up to tax in steps of 0.01 s over 1 s, and returns the
        /// tween so it can be joined into the show.
        /// </summary>
        private Tween UpdateTax(long tax) {
            _numTax.Value = 0;
            var result = UIUtility.PlayNumberAnimationByTicks(_numTax, tax, null, null, 0.01f, 1f);
            return result.tween;
        }

        /// <summary>
        /// The spring and bomb slots are toggled at once, but the bomb count is pushed only after
        /// the called-score animation ends. The second argument is 0 for a single bomb and 1 for
        /// two or more; for example, bombCount 3 gives UpdateValue(3, 1).
        /// </summary>
        private Tween UpdateGameData(BalanceModel model) {
            Sequence tween = DOTween.Sequence();
            _txtAskedScore.text = model.askedScore.ToString();
            _springSlot.SetActive(model.isSpring);
            _bombCountSlot.SetActive(model.bombCount > 0);

            //叫分的动画完了之后，就开始播放炸弹的动画
            tween.Append(_askedScoreAnim.Play().tween).AppendCallback(() => {
                if (model.bombCount <= 0) {
                    return;
                }
                _bombCount.UpdateValue(model.bombCount,
                    model.bombCount < 2 ? 0 : 1);
            });
            return tween;
        }

        private Tween UpdatePlayerInfo(BalanceModel.Player info, DaoFanModel daofan, bool isDealerWin, int index)
        {
            // The dealer always uses _dealerCompo. A farmer uses _playerCompos at its loop index,
            // shifted down by one when the dealer won; for example, index 2 with a dealer win maps
            // to _playerCompos[1].
            PlayerCompo info2Use = info.info.IsDealer ? _dealerCompo : _playerCompos[index - (isDealerWin ? 1 : 0)];
            // A player is a winner when its dealer flag matches the winning side: the dealer when
            // isDealerWin is true, farmers when it is false.
            bool isWinner = isDealerWin == info.info.IsDealer;
            //头像部分的操作（转镜头、切换头像和装饰、放角色动画、放镜头光）
            UpdateAvatar(info, info2Use.avatar, isWinner, info.info.IsDealer, false);

            //倒反图的操作
            UpdateDaoFan(info.seat, daofan, info2Use);
            if (info2Use.goFengDing != null) {
                info2Use.goFengDing.SetActive(info.isFengDing);
            }

            //播放金币和经验的数字变化
            return PlayMoneyAndExpChanges(info, info2Use, isWinner);
        }
        /// <summary>
        /// 设置头像
        /// 如果是庄家，则设置光环，仅仅setData的时候可以通过这个值来不显示光环
        /// 转到对应的镜头+播放对应的表情动画
        /// </summary>
        /// <param name="info"></param>
        /// <param name="avatar">avatar图像</param>
        /// <param name="isWinner">是否是获胜方</param>
        /// <param name="isDealer">是否是庄家，仅庄家有光环</param>
        /// <param name="avatarOnly">仅设置头像框</param>
        protected void UpdateAvatar(BalanceModel.Player info, VersusPiece avatar, bool isWinner, bool isDealer, bool avatarOnly) {
            RenderTexture avatarTexture = GetAvatarTexture(info.seat);
            avatar.AvatarTexture = avatarTexture;
            // 只有庄家播放光环动画
            avatar.SetDecorations(isDealer && !avatarOnly ? VersusDecorations.Halo : VersusDecorations.None);

            // 打开摄像头和动作
            _avatarRenderer.Avatars.Avatars[(int)info.seat].anim.GotoSitDownQuickly();
            _avatarRenderer.Avatars.SetCameraActive(true, (int)info.seat);
            // 播放人物表情
            PlayCharacterAnim(_avatarRenderer.Avatars.Avatars[(int)info.seat], isWinner);
        }

        private RenderTexture GetAvatarTexture(TSeatType seat) {
            return _avatarTextures[(int)seat];
        }

        private void PlayCharacterAnim(AvatarPlayer avatar, bool isWinner) {
            if (avatar != null) {
                //如果是获胜方则为胜利动画，反之则为失败动画
                if (isWinner) {
                    // 播放胜利
                    avatar.PlayGeneralVictory(true, false);
                } else {
                    avatar.PlayGeneralDefeat(true); //播放失败
                }
            }
        }

        /// <summary>
        /// Does nothing when the slot has no DaoFan widget or the model has no DaoFan data.
        /// Otherwise it clears the widget first, so a seat with no entry in the DaoFan model ends
        /// up hidden.
        /// </summary>
        private void UpdateDaoFan(TSeatType seat, DaoFanModel daofan, PlayerCompo compo) {
            if (compo.daofanInfo == null) {
                return;
            }
            if (daofan == null) {
                return;
            }

            compo.daofanInfo.Clear();
            DaoFanModel.Info info = daofan.FindInfo(seat);
            if (info != null) {
                compo.daofanInfo.UpdateInfo(info.type, info.multiplier);
            }
        }

        /// <summary>
        /// 播放金币和经验增长的数字变化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="compo"></param>
        /// <param name="isWinner"></param>
        private Tween PlayMoneyAndExpChanges(BalanceModel.Player info, PlayerCompo compo, bool isWinner) {
            // The info panel first gets the player's own info; the changes are applied to it only
            // at the end of the sequence below.
            compo.info.UpdateModel(info.info);

            // 修改层级，让获胜玩家的银币变化压在最上层
            if (compo.moneyChange.transform.parent == compo.info.transform) {
                if (isWinner) {
                    compo.moneyChange.transform.SetAsLastSibling();
                }
                else {
                    compo.moneyChange.transform.SetAsFirstSibling();
                }
            }

            int fontSize = info.seat == TSeatType.Seat1
                ? selfFontSize
                : otherFontSize;
            compo.moneyChange.NumText.fontSize = fontSize;

            // 金币变化
            compo.moneyChange.Value = 0;
            // Counts the money from 0 to moneyChange over 2 s. A positive value uses
            // PositiveColor; zero or a negative value uses NegativeColor. The completion callback
            // turns off the winner's money sound, which OnStart below turns on.
            AnimResult animMoneyChange = UIUtility.PlayNumberAnimationByTicks(compo.moneyChange, info.changes.moneyChange, info.changes.moneyChange > 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor, () => {
                if (isWinner) {
                    AudioSourceMgr.instance().ToggleMoneyChangeSfx(compo.moneyChange.GetComponent<AudioSource>(), false);
                }
            }, 0.01f, 2f);
            // 扣钱为负（不可避免）
            // 经验变化
            compo.score.Value = 0;
            AnimResult animExpChange = UIUtility.PlayNumberAnimationByTicks(compo.score, info.score, info.score > 0 ? UIUtility.PositiveColor : UIUtility.NegativeColor, null, 0.01f, 2f);

            // Money and score count up together. After both finish, the info panel gets the
            // changes, and the time its UpdateModel returns is added to animMoneyChange.duration.
            return DOTween.Sequence()
                .Append(animMoneyChange.tween.OnStart(() => {
                    if (isWinner) {
                        AudioSourceMgr.instance().ToggleMoneyChangeSfx(compo.moneyChange.GetComponent<AudioSource>(), true);
                    }
                }))
                .Join(animExpChange.tween)
                .AppendCallback(() => {
                    animMoneyChange.duration += compo.info.UpdateModel(info.changes);
                });
        }

        
        /// <summary>
        /// Called at the start of both UpdateModel and Close, so at most one show and one pair of
        /// timers run at a time.
        /// </summary>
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

       
        /// <summary>
        /// 播放出场动画，头像淡出之类的，然后发消息给逻辑层让它隐藏结算屏
        /// </summary>
        public void Close() {
            ResetTweenAndCoroutine();
            // The camera reset, the hiding and the callback all wait for OnComplete of the exit
            // tween.
            _view.PlayOut().tween.OnComplete(() => {
                ResetAvatars();
                _view.gameObject.SetActive(false);
                if (_afterCallback != null)
                {
                    _afterCallback();
                }
            });
        }
        /// <summary>
        /// 一段时间后自动关闭
        /// </summary>
        /// <returns></returns>
        private IEnumerator CoAutoClose() {
            yield return new WaitForSeconds(_autoCloseTime);
            Close();
        }

        /// <summary>
        /// Hides the tip and locks the button for _forceWaitTime seconds, then shows the tip and
        /// unlocks the button.
        /// </summary>
        private IEnumerator CoForceWait() {
            _btnClose.interactable = false;
            _goCloseTip.SetActive(false);
            yield return new WaitForSeconds(_forceWaitTime);
            _goCloseTip.SetActive(true);
            _btnClose.interactable = true;
        }
        /// <summary>
        /// 复位所有的摄像头，这样不会影响到后续的对局，否则再开一局会出现很明显的镜头跳变
        /// </summary>
        private void ResetAvatars() {
            _avatarRenderer.Avatars.SetCameraActive(false, -1);
        }
    }
}
