/*
 * Tweens cards to their layout targets using separate DOTween move, rotate and scale tweens. Each
 * tween runs over its own window of animTime, given as normalized start and end values. An
 * animTime of 0 sets the targets at once with no tweening. Cards are always sorted by the layout
 * before the targets are computed.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.Card.Anim
{
    public class LinearAnimation : CardsAnimation
    {
        [SerializeField] private float animTime = 1;
        
        [Header("[开始，结束]，AnimTime归一化值.[0,1]表示从头变到尾。[0,0]表示开始就变化。[1,1]表示结束才变化")]
        [SerializeField]
        private Vector2 postionRun = new Vector2(0, 1);
        [SerializeField] private Vector2 rotationRun = new Vector2(0, 1);
        [SerializeField] private Vector2 scaleRun = new Vector2(0, 1);

        public override void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            layout.Sort(cards, newCards);
            
            var sortedCards = layout.Calculate(cards);
            // With zero time the running tweens are killed and the final pose is set directly.
            if (animTime == 0)
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    ICardObject card = cards[i];
                    var data = sortedCards[i];
                    card.transform.DOKill();
                    card.transform.localScale = data.scale;
                    card.transform.localRotation = data.rotation;
                    card.transform.localPosition = data.position;
                }
                return;
            }

            // Each window is turned into a delay and a duration in seconds.
            var postion = Cal(postionRun) * animTime;
            var rotation = Cal(rotationRun) * animTime;
            var scale = Cal(scaleRun) * animTime;
            
            for (int i = 0; i < cards.Count; i++)
            {
                ICardObject card = cards[i];
                var data = sortedCards[i];
                card.transform.DOKill();

                card.transform.DOLocalRotateQuaternion(data.rotation, rotation.y).SetDelay(delayStartTime + rotation.x);
                card.transform.DOLocalMove(data.position, postion.y).SetDelay(delayStartTime + postion.x);
                card.transform.DOScale(data.scale, scale.y).SetDelay(delayStartTime + scale.x);
            }
        }

        /// <summary>
        /// Turns a normalized (start, end) into (start, length). Example: animTime 2 and (0.25,
        /// 0.75) give a delay of 0.5 s and a duration of 1 s.
        /// </summary>
        private Vector2 Cal(Vector2 run)
        {
            return new Vector2(run.x, run.y - run.x);
        }

        public override float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards)
        {
            return animTime;
        }
    }
}
