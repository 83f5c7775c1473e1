/*
 * An extension row for the balance player list that shows mahjong results: the win label, the pao
 * flag and the animated base score. SetInfo resets the row, then reads the flags and score from
 * either a MahjongRoomCharacter or an MJPlayerBalance passed as context. PlayChanges adds no
 * animation of its own.
 */
using Components;
using Components.Balance;
using static Components.Balance.BalanceRow;
using Components.PlayerInfo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Linq = System.Linq.Enumerable;

namespace Mahjong.Balance
{
    public class MahjongBalanceRow : MonoBehaviour, IExtension
    {
        [SerializeField] private DigitSprite _score;
        [SerializeField] private DigitSprite _changeMoney;
        [SerializeField] private Text _winName;
        [SerializeField] private GameObject _paoFlag;
        [SerializeField] private Color2 _scoreColor;
        private const string normalWinName = "胡";
        private const string zimoWinName = "自摸";

        /// <summary>
        /// Puts the row back to a hidden label, a hidden pao flag and zero digits before each
        /// SetInfo call.
        /// </summary>
        private void Initialize()
        {
            _winName.text = normalWinName;
            _winName.gameObject.SetActive(false);
            _paoFlag.SetActive(false);
            _score.Value = 0L;
            _changeMoney.Value = 0L;
            _paoFlag.SetActive(false);
        }

        public Tween PlayChanges(PlayerInfoChangesModel changes, bool isWinner, object context)
        {
            return null;
        }

        public void SetInfo(PlayerInfoViewModel playerInfo, object context)
        {
            // A null context leaves the row as it was, without even resetting it.
            if (context == null)
                return;
            Initialize();
            bool isWinner = false;
            bool isPao = false;
            bool isZimo = false;
            int normalScore = 0;
            // Any other context type keeps the defaults: not a winner, no pao, score 0.
            if (context is MahjongRoomCharacter)
            {
                MahjongRoomCharacter character = (MahjongRoomCharacter)context;
                isWinner = character.isWinner;
                isPao = character.IsPao;
                isZimo = character.IsZimo;
                normalScore = character.normalScore;
            }
            else if (context is MJPlayerBalance)
            {
                var balance = (MJPlayerBalance)context;
                isWinner = balance.isWinner;
                isPao = balance.isPao;
                isZimo = balance.isZimo;
                // For a balance, the score shown comes from baseScore, which returns normalScore.
                normalScore = balance.baseScore;
            }
            if (isWinner)
            {
                _winName.gameObject.SetActive(true);
                // The label switches to the zimo text when the win was self-drawn.
                _winName.text = isZimo ? zimoWinName : normalWinName;
            }
            if (isPao)
            {
                // The pao flag turns on one frame later, through the coroutine.
                StartCoroutine(ShowPaoFxCo());
            }

            UpdateGameScore(normalScore);
        }

        protected void UpdateGameScore(int score)
        {
            // Positive scores use _scoreColor; zero and negative scores use
            // UIUtility.NegativeColor.
            UIUtility.PlayNumberAnimationByTicks(_score, score,
                score > 0 ? _scoreColor : UIUtility.NegativeColor, null);
        }

        protected IEnumerator ShowPaoFxCo()
        {
            yield return null;
            _paoFlag.SetActive(true);
        }
    }

}
