/*
 * Runs a list of card animations one after another in a coroutine. It waits delayStartTime first,
 * then runs each step and waits for the time that step's Run returns. Every step except the last
 * uses its matching entry in layouts. The last step uses the layout passed in by the caller, so
 * layouts needs at least anims.Length - 1 entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Components.Card.Anim
{
    public class SequenceAnimation : CardsAnimation
    {
        [SerializeField] private CardsAnimation[] anims;
        [SerializeField] private CardsLayout[] layouts;
        
        /// <summary>
        /// Sums the block time of every step, using the same layout pick as RunSeq.
        /// </summary>
        public override float GetBlockTime(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            float blockTime = 0;
            for (int i = 0; i < anims.Length; i++)
            {
                ICardsLayout l = i == anims.Length - 1 ? layout : layouts[i];
                blockTime += anims[i].GetBlockTime(cards, newCards, l);
            }

            return blockTime;
        }

        public override void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            StartCoroutine(RunSeq(cards, newCards, layout));
        }

        /// <summary>
        /// Sums the steps' own times. This sequence's delayStartTime is not included.
        /// </summary>
        public override float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards)
        {
            float animTime = 0;
            for (int i = 0; i < anims.Length; i++)
            {
                var anim = anims[i];
                animTime += anim.AnimTimeWithoutStartDelay(cards, newCards);
            }

            return animTime;
        }

        IEnumerator RunSeq(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            yield return new WaitForSeconds(delayStartTime);

            for (int i = 0; i < anims.Length; i++)
            {
                ICardsLayout l = i == anims.Length - 1 ? layout : layouts[i];
                float time = anims[i].Run(cards, newCards, l);
                // Steps that report no time are followed straight away, in the same frame.
                if (time > 0)
                {
                    yield return new WaitForSeconds(time);
                }
            }
        }
    }
}
