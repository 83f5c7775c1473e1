/*
 * Base for the animations that move a card area's cards into place. Run takes the block time from
 * GetBlockTime, then calls Exec, which has the layout sort the cards, compute a target for each,
 * and move each card there. Simple and Direct are fallbacks made on first use, as components on
 * one shared host object that survives scene loads, so every caller shares the same two instances.
 * Simple tweens over a fixed 0.3 seconds; Direct places cards at once and reports zero animation
 * time.
 */
using DG.Tweening;
using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// Moves the cards of an area to the places its layout gives; Run starts it and returns how
    /// long the area's queue waits for it.
    /// </summary>
    public abstract class CardsAnimation : MonoBehaviour, ICardsAnimation
    {
        [SerializeField] protected float delayStartTime;

        public abstract void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout);

        public abstract float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards);

        public virtual float GetBlockTime(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            // For example, a delayStartTime of 0.1 with Simple's 0.3 gives a block of 0.4 seconds.
            return delayStartTime + AnimTimeWithoutStartDelay(cards, newCards);
        }

        public float Run(CardListObject allCards, CardListObject newCards, ICardsLayout layout)
        {
            // The block time is taken before Exec, so an override of GetBlockTime sees the list
            // before the layout re-sorts it.
            var time = GetBlockTime(allCards, newCards, layout);
            Exec(allCards, newCards, layout);
            return time;
        }

        static GameObject s_Host;
        static CardsAnimation s_Simple;
        static CardsAnimation s_Direct;

        static T Create<T>() where T : CardsAnimation
        {
            // Unity's null check also matches a destroyed host, so a lost host is made again. The
            // cached animations then compare null too and are rebuilt.
            if (s_Host == null)
            {
                s_Host = new GameObject("CardsAnimation");
                DontDestroyOnLoad(s_Host);
            }
            return s_Host.AddComponent<T>();
        }

        /// <summary>
        /// The fallback of an area with no animation set: sorts and tweens the cards to their places.
        /// </summary>
        public static CardsAnimation Simple
        {
            get
            {
                if (s_Simple == null)
                    s_Simple = Create<SimpleAnimation>();
                return s_Simple;
            }
        }

        /// <summary>
        /// The fallback of a fast move: sorts and puts the cards at their places at once.
        /// </summary>
        public static CardsAnimation Direct
        {
            get
            {
                if (s_Direct == null)
                    s_Direct = Create<DirectAnimation>();
                return s_Direct;
            }
        }

        class SimpleAnimation : CardsAnimation
        {
            const float AnimTime = 0.3f;

            public override float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards)
            {
                return AnimTime;
            }

            public override void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout)
            {
                layout.Sort(cards, newCards);
                // The entries of Calculate line up by index with the list as sorted, so Sort has
                // to run first.
                var data = layout.Calculate(cards);
                for (int i = 0; i < cards.Count; i++)
                {
                    var card = cards[i].transform;
                    // Killing running tweens stops an earlier move on this card from fighting the
                    // new one.
                    card.DOKill();
                    card.DOLocalMove(data[i].position, AnimTime);
                    card.DOLocalRotateQuaternion(data[i].rotation, AnimTime);
                    card.DOScale(data[i].scale, AnimTime);
                }
            }
        }

        class DirectAnimation : CardsAnimation
        {
            public override float AnimTimeWithoutStartDelay(CardListObject cards, CardListObject newCards)
            {
                return 0;
            }

            public override void Exec(CardListObject cards, CardListObject newCards, ICardsLayout layout)
            {
                layout.Sort(cards, newCards);
                var data = layout.Calculate(cards);
                for (int i = 0; i < cards.Count; i++)
                {
                    var card = cards[i].transform;
                    // Without this kill, an unfinished Simple tween would keep pulling the card
                    // away from the places set here.
                    card.DOKill();
                    card.localPosition = data[i].position;
                    card.localRotation = data[i].rotation;
                    card.localScale = data[i].scale;
                }
            }
        }
    }
}
