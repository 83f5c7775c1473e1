/*
 * Shows a hyperlink line and an optional description line, plays a timeline, and hides both lines
 * when the timeline's duration has passed.
 */
using UnityEngine;
using Components.UI;
using DG.Tweening;

namespace Components.Prop
{

    public class TextHyperlinkView : ModelingViewInTime<TextHyperlinkView.Model>
    {
        public class Model
        {
            public string Hyperlink;
            public string DescriptionalText;

            public Model(string descriptionalText, string textHyperlink) : this(textHyperlink)
            {
                DescriptionalText = descriptionalText;
            }

            public Model(string textHyperlink)
            {
                Hyperlink = textHyperlink;
            }
        }
        [SerializeField]
        private UnityEngine.Playables.PlayableDirector pd;
        [SerializeField]
        private FlagView vText;
        [SerializeField]
        private FlagView vDescriptionText;
        /// <summary>
        /// Reports the timeline length back through timeTaken, and a matching DOTween sequence with
        /// the same delay hides the text afterwards.
        /// </summary>
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Kills the earlier hide sequence first, because killing runs its onKill and hides the
            // views; doing this after Show would hide the text just shown.
            DOTween.Kill(this,false);
            // The description view is shown only when the description text is non-empty.
            vDescriptionText.Show(!string.IsNullOrEmpty(model.DescriptionalText))
            .Show(model.DescriptionalText);
            vText.Show(true).Show(model.Hyperlink);
            pd.Play();
            timeTaken = (float)pd.duration;
            // The sequence has no tweens, only a delay, so it finishes after timeTaken seconds and
            // its onKill hides both text views.
            DOTween.Sequence().SetId(this).SetDelay(timeTaken)
            .onKill = () =>
            {
                vText.Show(false);
                vDescriptionText.Show(false);
            };
        }
    }
}
