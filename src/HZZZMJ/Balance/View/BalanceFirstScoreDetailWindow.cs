/*
 * Shows a list of win-style lines as one DOTween sequence. After a delay, an optional sha-gui
 * badge animates in, then each text slot with a matching entry gets its name and score and
 * animates in, with a pause after each. Every sequence is tagged with this component as its id, so
 * Reset can kill it before playing each element out, clearing the texts and hiding the window.
 */
using Components.UIAnimation;
using DG.Tweening;
using System.Collections.Generic;
using Mahjong.Balance;
using UnityEngine;
using UnityEngine.UI;
using Components.Attributes;

namespace HZZZMJ.Balance.View
{
    public class BalanceFirstScoreDetailWindow : MonoBehaviour
    {
        [AllowNone]
        public GameObject shaGuiGO;

        public Text[] scoreDetailTexts;
        public float delayShowTime = 0.2f;
        public float ItemShowInterval = 0.2f;

        public Sequence Show(List<WinStyleInfo> winStyleInfos, bool isShaGui)
        {
            gameObject.SetActive(true);
            var seq = DOTween.Sequence().SetId(this);
            seq.AppendInterval(delayShowTime);

            if (shaGuiGO != null)
            {
                shaGuiGO.SetActive(isShaGui);
                if (isShaGui)
                {
                    var anim = shaGuiGO.GetComponent<UIAnimationInOutPlaylist>();
                    // The badge's in-animation joins the sequence only when isShaGui is true;
                    // otherwise the badge object is just hidden.
                    seq.Append(anim.PlayIn().tween).AppendInterval(ItemShowInterval);
                }
            }
            for (int i = 0; i < scoreDetailTexts.Length; i++)
            {
                var scoreText = scoreDetailTexts[i];
                // Slots beyond the number of entries are hidden, so with 5 slots and 3 entries,
                // slots 3 and 4 are deactivated and only three lines animate in.
                if (i < winStyleInfos.Count)
                {
                    scoreText.text = winStyleInfos[i].name + " " + winStyleInfos[i].score;
                    var anim = scoreText.GetComponent<UIAnimationInOutPlaylist>();
                    seq.Append(anim.PlayIn().tween).AppendInterval(ItemShowInterval);
                }
                else
                {
                    scoreText.gameObject.SetActive(false);
                }
            }
            return seq;
        }

        [Cheers.ClickMe]
        public void Reset()
        {
            DOTween.Kill(this);

            if (shaGuiGO != null)
            {
                var anim = shaGuiGO.GetComponent<UIAnimationInOutPlaylist>();
                anim.PlayOut();
            }

            foreach (Text scoreText in scoreDetailTexts)
            {
                scoreText.text = null;
                var anim = scoreText.GetComponent<UIAnimationInOutPlaylist>();
                anim.PlayOut();
            }
            gameObject.SetActive(false);
        }
    }
}
