/*
 * Fills one player's panel on the round-end balance screen. UpdatePlayerInfo first stores the
 * character. It then sets the win or lose backgrounds, the big-win flag, the signed won-card count
 * and the chip change. A positive chip change counts up over MoneyChaningSec in a coroutine before
 * the displayed money is set, while a zero or negative change is shown at once. If the character
 * carries valid upgrade info, a delayed experience or level-up animation follows and ends by
 * refreshing the grade. ResetView puts every element back in its blank state.
 */
using System.Collections;
using UnityEngine;
using Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PDK;

namespace PHZ
{
    public class BalanceSinglePlayer : MonoBehaviour
    {
        public Text AddExpValue;
        public GameObject UpgradeAnimator;
        public Common.RoomPlayerInfoSprite PlayerInfo;
        public Text WinFanNum;
        /// <summary>
        /// Index 0 is used for zero or positive values and index 1 for negative ones, so the array
        /// needs at least two entries.
        /// </summary>
        public TextNumColor[] WinFanNumColor;

        public Text ChangeMoneyNum;
        /// <summary>
        /// Same rule as WinFanNumColor: index 0 for zero or gains, index 1 for losses.
        /// </summary>
        public TextNumColor[] ChangeMoneyNumColor;
        public GameObject BalanceInfo;
        /// <summary>
        /// Length of the count-up in seconds; PlayChangeMoneyAnimator divides by it, so it must be
        /// above zero.
        /// </summary>
        public float MoneyChaningSec = 0.5f;
        /// <summary>
        /// Wait per count-up step; with the default 0.5 s this gives about 50 steps.
        /// </summary>
        const float csStepSec = 0.01f;
        GameBase.TGameRoomCharacter m_RoomCharacter;
        public GameBase.TGameRoomCharacter Chr { get { return m_RoomCharacter; } }
        /*Battle*/
        public GameObject BattleFanRoot;
        public Text BattleFanWinTxt;
        public Text BattleFanLoseTxt;
    
        public Components.UI.FlagView BigWinFlag;
        /*zipai*/
        public GameObject WinBG;
        public GameObject LoseBG;
        public GameObject winFX;
        /// <summary>
        /// Set by UpdatePlayerInfo; GameBalanceScene sorts panels by it, highest first.
        /// </summary>
        public int wonCardCount{get;private set;}

        void ResetTextNumColor(Text text,TextNumColor color)
        {
            text.color = color.MainColor;
  
            // The gradient component is optional; without it only the main color changes.
            var textColor = text.GetComponent<Components.UI.TextVerticalGradientColor>();
            if(textColor != null)
            {
                textColor.colorTop = color.TopColor;
                textColor.colorBottom = color.BottomColor;
            }
        }
        void UpdateWinFanInfo(int winFan)
        {
            if (WinFanNum != null)
            {
                var colorIdx = winFan >= 0 ? 0 : 1;
                ResetTextNumColor(WinFanNum,WinFanNumColor[colorIdx]);
                // Zero and negatives print as they are (e.g. -3), positives get a plus sign (e.g.
                // +3).
                WinFanNum.text = winFan > 0 ? "+" + winFan.ToString() : winFan.ToString();
            }
        }

        void UpdateChangeMoney(int changeMoney)
        {
            if (ChangeMoneyNum != null)
            {
                var colorIdx = changeMoney >= 0 ? 0 : 1;
                ResetTextNumColor(ChangeMoneyNum,ChangeMoneyNumColor[colorIdx]);
                // Zero or a loss gets no animation: the text and the money total are set at once.
                if (changeMoney <= 0)
                {
                    ChangeMoneyNum.text = changeMoney.ToString();
                    // The money shown is the chip count plus the change, e.g. 1000 chips and -200
                    // shows 800.
                    PlayerInfo.UpdateMoney(m_RoomCharacter.m_Chip + changeMoney);
                    return;
                }//加钱动画
                StartCoroutine(PlayChangeMoneyAnimator(changeMoney));
            }
        }
        IEnumerator PlayChangeMoneyAnimator(int changeMoney)
        {
            PHZAudioSourceMgr.instance().playMoneyChanged();
            var elapsedSec = 0f;
            var factor = 1f / MoneyChaningSec;
            while (elapsedSec < MoneyChaningSec)
            {
                elapsedSec += csStepSec;
                yield return new WaitForSeconds(csStepSec);
                // Progress is elapsed over duration, e.g. after 0.25 s of 0.5 s a change of 300
                // shows +150; Lerp clamps, so the value never passes changeMoney.
                var currentChange = Mathf.Lerp(0, changeMoney, elapsedSec * factor);
                ChangeMoneyNum.text = "+"+Mathf.FloorToInt(currentChange).ToString();
            }

            // Writes the exact final value, since the floored step values may stop short of it.
            ChangeMoneyNum.text = "+"+ changeMoney.ToString();
            PlayerInfo.UpdateMoney(m_RoomCharacter.m_Chip + changeMoney);
        }

        void UpdatePlayerExperience(GameBase.TGrade oldGrade, GameBase.TGrade updateGrade)
        {
            // Experience gain is checked first, and when it applies the level-up check is skipped,
            // so at most one of the two animations plays.
            if (GameBase.TGrade.IsGainExperience(oldGrade, updateGrade))
            {
                StartCoroutine(PlayAddExpAnimation(updateGrade.curExp-oldGrade.curExp, updateGrade));
                return;
            }
            if (GameBase.TGrade.IsUpdateGrade(oldGrade, updateGrade))
            {
                StartCoroutine(PlayUpgradeAnimation(updateGrade));
            }
        }
        IEnumerator PlayUpgradeAnimation(GameBase.TGrade updateGrade)
        {
            // Waits one second, keeps the level-up effect active for 1.867 s, then hides it and
            // shows the new grade.
            yield return new WaitForSeconds(1.0f);
            AudioSourceMgr.instance().playUpgrade();
            UpgradeAnimator.SetActive(true);
            yield return new WaitForSeconds(1.867f);
            UpgradeAnimator.SetActive(false);
            PlayerInfo.UpdateGrade(updateGrade);
        }
        IEnumerator PlayAddExpAnimation(ulong addExp, GameBase.TGrade updateGrade)
        {
            yield return new WaitForSeconds(1.0f);
            AddExpValue.gameObject.SetActive(true);
            // Shows the gained amount after the experience label.
            AddExpValue.text = string.Format("经验+{0}", addExp);
            Animator anim = AddExpValue.GetComponent<Animator>();
            AudioSourceMgr.instance().playAddExp();
            anim.SetTrigger("Play");
            yield return new WaitForSeconds(0.583f);
            AddExpValue.gameObject.SetActive(false);
            PlayerInfo.UpdateGrade(updateGrade);
        }

        void UpdateWinState(bool isWin)
        {
            if (WinBG != null)
            {
                WinBG.SetActive(isWin);
            }
            if(LoseBG!=null)
            {
                LoseBG.SetActive(!isWin);
            }
            // winFX has no null check, unlike the backgrounds, so it must be assigned.
            winFX.SetActive(isWin);
        }
        void UpdateBigWin(bool isBigWin)
        {
            if (BigWinFlag != null)
            {
                BigWinFlag.Show(isBigWin);
            }
        }
        public void UpdatePlayerInfo(GameBase.TGameRoomCharacter chr,int cardCount, bool isBigWin = false)
        {
            m_RoomCharacter = chr;
            if(PlayerInfo != null)PlayerInfo.UpdateInfo(chr);
            // Each update shows the balance block and hides the battle block.
            BalanceInfo.SetActive(true);
            BattleFanRoot.SetActive(false);
            wonCardCount = cardCount;
            // A won-card count above zero counts as a win; zero or less shows the lose background.
            UpdateWinState(wonCardCount > 0);
            UpdateBigWin(isBigWin);
            UpdateWinFanInfo(wonCardCount);
            // m_WonChip is cast to int before it is shown and added to the chips.
            UpdateChangeMoney((int)chr.m_WonChip);

            // Experience is handled only when the upgrade info reports itself valid.
            if (chr.m_UpgradeInfo.IsValid())
            {
                UpdatePlayerExperience(chr.m_Grade, chr.m_UpgradeInfo);
            }
        }

        /// <summary>
        /// Called by GameBalanceScene when the screen is set up or hidden.
        /// </summary>
        public void ResetView()
        {
            AddExpValue.text = string.Empty;
            UpgradeAnimator.SetActive(false);
            PlayerInfo.PlayerOut();
            PlayerInfo.SetIsBattle(false);
            WinFanNum.text = string.Empty;
            ChangeMoneyNum.text = string.Empty;
            BalanceInfo.gameObject.SetActive(true);
            BattleFanRoot.gameObject.SetActive(false);
            // The battle win text is left visible and the lose text hidden, ready for when
            // BattleFanRoot is shown.
            BattleFanWinTxt.gameObject.SetActive(true);
            BattleFanLoseTxt.gameObject.SetActive(false);
            UpdateWinState(false);
            UpdateBigWin(false);
        }

    }
}
