/*
 * Shows one player's settlement entry: avatar, big-win and dealer flags, win or loss background
 * and effect, player info, and an animated money change. UpdateInfo sets the static parts at once.
 * It then returns a tween that counts the money change up from zero, plays the winner sound while
 * it runs, and afterwards applies the info changes.
 */
using UnityEngine;
using DG.Tweening;
using Common;
using Components.UI.VersusScreen;
using Components.PlayerInfo;

namespace SDH.View
{
    public class BalanceInfo : MonoBehaviour
    {
        [SerializeField] VersusPiece avatar;
        [SerializeField] GameObject _bigWinFlagObj;
        [SerializeField] GameObject _dealerFlagObj;
        // 胜败背景处理
        [SerializeField] GameObject _winBgObj;
        [SerializeField] GameObject _failBgObj;
        // 结果动画处理
        [SerializeField] GameObject _winEfxObj;
        [SerializeField] DigitSprite _moneyChange;
        [SerializeField] Color2 _positiveColor, _negativeColor;
        [SerializeField] VersusInfo _info;
        [SerializeField] int _selfScoreSize = 95;
        [SerializeField] int _otherScoreSize = 70;

        public void SetAvatar(RenderTexture tex, VersusDecorations deco)
        {
            if (avatar != null)
            {
                avatar.SetAvatarTexture(tex);
                avatar.SetDecorations(deco);
            }
        }

        /// <summary>
        /// info.isWinner picks the background, while the isWinner argument drives the win effect,
        /// number position and sound; BalanceView passes the result for the whole side here.
        /// </summary>
        public Tween UpdateInfo(BalanceModel.Info info, bool isWinner, bool isDealer = false)
        {
            if (_bigWinFlagObj != null)
                _bigWinFlagObj.SetActive(info.isBigWin);
            if (_dealerFlagObj != null)
                _dealerFlagObj.SetActive(isDealer);

            if (_winBgObj != null)
                _winBgObj.SetActive(info.isWinner);
            if (_failBgObj != null)
                _failBgObj.SetActive(!info.isWinner);  
            if (_winEfxObj != null)
                _winEfxObj.SetActive(isWinner);

            _info.Reset();
            _info.UpdateModel(info.playerInfo);

            SetMoneyChangePos(isWinner);
            // Seat value 0 gets the larger self size.
            SetMoneyChangeSize(info.seat == 0);
            _moneyChange.Value = 0;
            
            // Counts from 0 to moneyChange, and any value not above zero uses the negative color.
            // The completion callback stops the sound that OnStart below turns on.
            var animResult = UIUtility.PlayNumberAnimationByTicks(_moneyChange, info.changes.moneyChange,
                info.changes.moneyChange > 0 ? _positiveColor : _negativeColor,
                () =>
                {
                    if (isWinner)
                        SDHAudioSourceMgr.Instance.ToggleMoneyChangeSfx(_moneyChange.GetComponent<AudioSource>(), false);
                }, 0.01f, 2f);
            // The count plays with the winner sound switched on at its start; a trailing callback
            // then adds the time reported by the info-change update to the animation's duration.
            return DOTween.Sequence().Append(animResult.tween.OnStart(() =>
            {
                if (isWinner)
                    SDHAudioSourceMgr.Instance.ToggleMoneyChangeSfx(_moneyChange.GetComponent<AudioSource>(), true);
            })).AppendCallback(() => animResult.duration += _info.UpdateModel(info.changes));
        }

        /// <summary>
        /// 调整输赢金币变动改变选项
        /// </summary>
        /// <param name="isWinner"></param>
        private void SetMoneyChangePos(bool isWinner)
        {
            //如果挂点还是原来描述的地方
            if (_moneyChange.transform.parent == _info.transform)
            {
                // The number is only reordered while it is still a direct child of the info
                // object: winners show it last and losers first.
                if (isWinner)
                    _moneyChange.transform.SetAsLastSibling();
                else
                    _moneyChange.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// 调整自己的分数显示大小
        /// </summary>
        /// <param name="isSelf"></param>
        private void SetMoneyChangeSize(bool isSelf)
        {
            _moneyChange.NumText.fontSize = isSelf ? _selfScoreSize : _otherScoreSize;
        }
    }
}
