/*
 * Moves each card from its current local transform to the target that the layout computes. Every
 * card gets its own DOTween value tween, which drives the position axes, rotation and scale
 * through separate curves. Cards start one after another, delayed by delayForEach times the card's
 * index. When a tween ends, the card is set exactly to its target.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Components.Card.Anim
{
    public class CurveAnimation : CardsAnimation
    {
        [SerializeField] private float animTime = 1;
        [SerializeField] private bool autoSort = true;

        [SerializeField] private float delayForEach = 0;
        
        
        public AnimationCurve postionX = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
        public AnimationCurve postionY = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
        public AnimationCurve postionZ = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
        public AnimationCurve rotation = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
        public AnimationCurve scale = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));

        public override float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards)
        {
            // Example: animTime 1, delayForEach 0.1 and 5 cards give 1.5 seconds.
            return this.animTime + delayForEach * cards.Count;
        }

        public override void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            if (autoSort)
            {
                layout.Sort(cards, newCards);
            }
            
            var sortedCards = layout.Calculate(cards);
            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i].transform;
                Vector3 p0 = card.localPosition;
                Quaternion r0 = card.localRotation;
                Vector3 s0 = card.localScale;
                // Position and scale are kept as offsets from the start, so a curve value of 1
                // reaches the target. Rotation is kept as the absolute target for Slerp.
                var p1 = sortedCards[i].position - p0;
                var r1 = sortedCards[i].rotation;
                var s1 = sortedCards[i].scale - s0;
                // Stops any tween still running on this card, including earlier curve tweens
                // tagged with the card as id below.
                card.DOKill();
                DOTween.To((t) =>
                    {
                        card.localRotation = Quaternion.Slerp(r0, r1, rotation.Evaluate(t));
                        card.localPosition = new Vector3(p0.x + p1.x * postionX.Evaluate(t), p0.y + p1.y * postionY.Evaluate(t), p0.z + p1.z * postionZ.Evaluate(t));
                        card.localScale = s0 + s1 * scale.Evaluate(t);
                    }, 0, 1, animTime).SetDelay(delayStartTime + delayForEach * i).SetId(card)
                    .OnComplete(() =>
                    {

                        // The curves may end at values other than 1, so the final pose is set
                        // explicitly.
                        card.localScale = s0 + s1;
                        card.localRotation = r1;
                        card.localPosition = p0 + p1;
                    });

            }
        }
        
    }
}
