/*
 * Shows a bid text per seat at full opacity. It hides the text either at once, after a delay, or
 * with a DOTween fade that deactivates the text when the fade ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DDZ.Model.View {
    /// <summary>
    /// One bid text per seat (index = GameBase.TSeatType). A shown text stays until HideAll, or
    /// hides by itself after the given seconds when autoHide is set.
    /// </summary>
    public class AskScoreValueHub : MonoBehaviour {
        [SerializeField]
        private Text[] texts;
        [SerializeField]
        private float fadeSeconds = 0.3f;

        public void ShowScore(bool autoHide, int seatIndex, string text, float seconds) {
            // A missing array or an out-of-range seat is ignored.
            if (texts == null || seatIndex < 0 || seatIndex >= texts.Length) {
                return;
            }
            Text target = texts[seatIndex];
            // Kills any running fade and restores alpha to 1, since a fade leaves the text
            // transparent and would otherwise deactivate it.
            target.DOKill();
            target.text = text;
            target.color = new Color(target.color.r, target.color.g, target.color.b, 1);
            target.gameObject.SetActive(true);
            if (autoHide) {
                StartCoroutine(HideLater(target, true, seconds));
            }
        }

        public void HideAll(bool fade, float delay) {
            if (texts == null) {
                return;
            }
            foreach (var text in texts) {
                // With no delay and no fade the text hides at once; any delay or a fade goes
                // through HideLater.
                if (delay > 0 || fade) {
                    StartCoroutine(HideLater(text, fade, delay));
                } else {
                    text.gameObject.SetActive(false);
                }
            }
        }

        private IEnumerator HideLater(Text text, bool fade, float delay) {
            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }
            if (fade) {
                // The text stays active while it fades and is deactivated only when the fade
                // completes.
                text.DOFade(0, fadeSeconds).OnComplete(() => text.gameObject.SetActive(false));
            } else {
                text.gameObject.SetActive(false);
            }
        }
    }
}
