/*
 * Animates a player's result changes: an experience-gain or level-up effect, and a money counter
 * that ticks from zero to the change. Show starts both at once. The grade effects wait
 * expChangeDelay and the money tween waits moneyChangeDelay, so with default values the grade
 * effect comes first. When updatePlayerPanelAfterAnim is set, the panel's final level or money is
 * written once each animation ends. Reset hides the effects, clears the texts, stops the tick
 * sound and kills the money tween.
 */
using Components.Avatar;
using Components.PerspectiveBalance;
using Components.PlayerInfo;
using Components.UI;
using DG.Tweening;
using GameBase;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Components.PerspectiveBalance
{
    public class PlayerInfoChangesView : MonoBehaviour
    {
        [SerializeField] private float expChangeDelay = 1f;
        [SerializeField] private float moneyChangeDelay = 2.5f;
        [SerializeField] private float moneyChangeDuration = .5f;
        [SerializeField] private Text addExpValue;
        [SerializeField] private GameObject upgradeAnimGameObject;
        [SerializeField] private Text moneyChangeText;
        [SerializeField] private PlayerPanelView playerInfo;
        [SerializeField] private BalanceNumTextColorSwitcher colorSwitcher;

        private Sequence moneyChangeSequence;

        public void Show(PlayerInfoChangesModel playerInfoChangesModel, bool updatePlayerPanelAfterAnim)
        {
            UpdateGrade(
                playerInfoChangesModel.oldGrade,
                playerInfoChangesModel.newGrade,
                updatePlayerPanelAfterAnim);

            UpdateMoney(
                    playerInfoChangesModel.oldMoney,
                    playerInfoChangesModel.moneyChange,
                    updatePlayerPanelAfterAnim);
        }

        public void UpdateGrade(TGrade oldGrade, TGrade updateGrade, bool updatePlayerPanelAfterAnim)
        {
            // An experience gain takes priority, so the upgrade check is skipped when
            // IsGainExperience holds. When neither check holds, nothing plays.
            if (TGrade.IsGainExperience(oldGrade, updateGrade))
            {
                StartCoroutine(
                    PlayAddExpAnimation(
                        updateGrade.curExp - oldGrade.curExp,
                        updateGrade,
                        updatePlayerPanelAfterAnim));
                return;
            }

            if (TGrade.IsUpdateGrade(oldGrade, updateGrade))
            {
                StartCoroutine(
                    PlayUpgradeAnimation(updateGrade, updatePlayerPanelAfterAnim));
            }
        }

        public void UpdateMoney(long oldMoney, long moneyChange, bool updatePlayerPanelAfterAnim)
        {
            // Builds a new sequence on each call and stores it so Reset can kill it.
            moneyChangeSequence = DOTween.Sequence();

            var animNum = 0L;

            moneyChangeText.text = "0";
            // Passes true only for a positive change, so zero and losses share one colour.
            colorSwitcher.SwitchTextColor(moneyChangeText, moneyChange > 0);

            moneyChangeSequence
                .AppendInterval(moneyChangeDelay)
                .AppendCallback(() =>
                {
                    UIUtility.ToggleMoneyTickSfx(moneyChangeText, true);
                })
                .Append(
                    DOTween.To(
                        getter: () => animNum,
                        setter: x =>
                        {
                            animNum = x;
                            // The format puts a sign on non-zero values: +150, -20, 0. For
                            // example, oldMoney 1000 with moneyChange -200 moves the counter 0 →
                            // -100 → -200 while the panel text goes 1000 → 900 → 800. This panel
                            // text updates regardless of updatePlayerPanelAfterAnim.
                            moneyChangeText.text = animNum.ToString("+#;-#;0");
                            playerInfo.txtWuXing.text = (oldMoney + animNum).ToString();
                        },
                        endValue: moneyChange,
                        duration: moneyChangeDuration
                        )
                    .OnComplete(() =>
                    {
                        // Computes the final total from the inputs rather than from the last
                        // tweened step.
                        var updateMoney = oldMoney + moneyChange;
                        if (updatePlayerPanelAfterAnim)
                        {
                            playerInfo.ShowMoney(updateMoney);
                        }
                        // Stops the tick sound that the callback before the tween started.
                        UIUtility.ToggleMoneyTickSfx(moneyChangeText, false);
                    }));
        }

        /// <summary>
        /// After expChangeDelay, plays the upgrade sound and shows the upgrade object for a fixed
        /// 1.867 seconds. It then hides the object and, if asked, shows the new level.
        /// </summary>
        private IEnumerator PlayUpgradeAnimation(TGrade updateGrade, bool updatePlayerPanelAfterAnim)
        {
            yield return new WaitForSeconds(expChangeDelay);

            AudioSourceMgr.instance().playUpgrade();
            upgradeAnimGameObject.SetActive(true);

            yield return new WaitForSeconds(1.867f);

            upgradeAnimGameObject.SetActive(false);
            if (updatePlayerPanelAfterAnim)
            {
                playerInfo.ShowLevel(updateGrade);
            }
        }

        /// <summary>
        /// Waits expChangeDelay, then shows the formatted gain and fires the label Animator's
        /// "Play" trigger with the add-exp sound. It hides the label after a fixed 0.583 seconds,
        /// then optionally shows the new level.
        /// </summary>
        private IEnumerator PlayAddExpAnimation(ulong addExp, TGrade updateGrade, bool updatePlayerPanelAfterAnim)
        {
            yield return new WaitForSeconds(expChangeDelay);

            addExpValue.gameObject.SetActive(true);
            addExpValue.text = string.Format("经验+{0}", addExp);

            Animator anim = addExpValue.GetComponent<Animator>();

            AudioSourceMgr.instance().playAddExp();

            anim.SetTrigger("Play");

            yield return new WaitForSeconds(0.583f);

            addExpValue.gameObject.SetActive(false);
            
            if (updatePlayerPanelAfterAnim)
            {
                playerInfo.ShowLevel(updateGrade);
            }
        }

        /// <summary>
        /// Killing the sequence skips its OnComplete, so a tween stopped here never writes the
        /// final money to the panel.
        /// </summary>
        public void Reset()
        {
            addExpValue.text = string.Empty;
            addExpValue.gameObject.SetActive(false);
            upgradeAnimGameObject.SetActive(false);

            moneyChangeText.text = string.Empty;
            UIUtility.ToggleMoneyTickSfx(moneyChangeText, false);
            if (moneyChangeSequence != null)
            {
                moneyChangeSequence.Kill();
            }
        }
    }
}
