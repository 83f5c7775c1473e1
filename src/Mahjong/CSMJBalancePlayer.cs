/*
 * Extends the mahjong balance row with bird markers, a qishouhu score and a piao balance taken
 * from a CSMJRoomCharacter. Start hides all three. UpdateInfo runs the base update and then fills
 * and shows them from the character. GetGameScore and GetMoneyChange decide which score and money
 * values the base class uses. Every override casts the character to CSMJRoomCharacter, so any
 * other character type throws InvalidCastException.
 */
using Common;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class CSMJBalancePlayer : MahjongBalancePlayer
    {
        [SerializeField]private GameObject[] _birdObjects;
        [SerializeField]private DigitSprite _qishouhuScore;

        [SerializeField]private DigitSprite _piaoBalance;
        [SerializeField]private Image _piaoIcon;

        [SerializeField]private Sprite _birdValidSprite;
        [SerializeField]private Sprite _birdInvalidSprite;

        public Sprite iconPiaoWin;
        public Sprite iconPiaoLose;

        #region MonoBehaviour functions

        protected override void Start()
        {
            base.Start();

            for (int i = 0; i < _birdObjects.Length; i++)
            {
                _birdObjects[i].SetActive(false);
            }

            TogglePiaoBalance(false);
            ToggleQiShouHuScore(false);
        }

        #endregion

        public override void UpdateInfo(MahjongRoomCharacter chr)
        {
            base.UpdateInfo(chr);

            CSMJRoomCharacter character = (CSMJRoomCharacter)chr;
            int index = 0;
            // Zero birds are skipped. A positive bird gets the valid sprite and a negative one the
            // invalid sprite, each in the next free slot. Example: birds [3, 0, -1] fill slot 0
            // valid and slot 1 invalid. Birds beyond the slot count are dropped, and slots not
            // filled here keep their current state.
            foreach (int bird in character.birds)
            {
                if (bird != 0)
                {
                    if (index >= _birdObjects.Length)
                    {
                        break;
                    }
					
					Sprite cardSprite = bird > 0 ? _birdValidSprite : _birdInvalidSprite;

                    GameObject birdObject = _birdObjects[index];
                    _birdObjects[index].SetActive(true);

                    birdObject.GetComponent<Image>().sprite = cardSprite;
                    index++;
                }
            }

            ToggleQiShouHuScore(character.HasQiShouHu);

            if (character.HasQiShouHu)
            {
                Utils.PlayNumberAnimation(_qishouhuScore, character.qishouhuScore, _highlightColor, null, duration: 0.5f);
            }

            // The panel is visible only when showPiaoBalance is also set, but its number and icon
            // update whenever isPiao is true. A zero balance gets the negative colour but the win
            // icon.
            TogglePiaoBalance(character.isPiao && character.showPiaoBalance);
            if (character.isPiao)
            {
                Utils.PlayNumberAnimation(
                    _piaoBalance,
                    character.piaoBalance,
                    character.piaoBalance > 0 ? _positiveColor : _negativeColor,
                    null,
                    duration: 0.5f);
                _piaoIcon.sprite = character.piaoBalance >= 0 ? iconPiaoWin : iconPiaoLose;
            }
        }

        /// <summary>
        /// With a qishouhu score the row shows normalScore, otherwise totalScore.
        /// </summary>
        protected override int GetGameScore(MahjongRoomCharacter chr)
        {
            var csChr = (CSMJRoomCharacter)chr;
            if (csChr.HasQiShouHu)
            {
                return chr.normalScore;
            }
            else
            {
                return chr.totalScore;
            }
        }

        /// <summary>
        /// While the piao panel is shown, the piao part is taken out of the money figure. With
        /// m_WonChip 500 and piaoBalance 200, the result is 300.
        /// </summary>
        protected override long GetMoneyChange(MahjongRoomCharacter chr)
        {
            var csChr = (CSMJRoomCharacter)chr;
            if (csChr.isPiao && csChr.showPiaoBalance)
            {
                return csChr.m_WonChip - csChr.piaoBalance;
            }
            return base.GetMoneyChange(chr);
        }

        /// <summary>
        /// Toggles the digit's parent so the whole piao group hides or shows.
        /// </summary>
        private void TogglePiaoBalance(bool isOn)
        {
            _piaoBalance.transform.parent.gameObject.SetActive(isOn);
        }

        private void ToggleQiShouHuScore(bool isOn)
        {
            _qishouhuScore.transform.parent.gameObject.SetActive(isOn);
        }
    }
}
