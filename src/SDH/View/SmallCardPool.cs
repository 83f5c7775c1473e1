/*
 * Builds a row of small card sprites from one atlas and keeps them in a list so Clear can destroy
 * them. SetCards replaces the row and AddCards extends it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ChinesePokerAI;
using Common.Card;

namespace SDH.View
{
    /// <summary>
    /// A pile of small face-up cards cut from one atlas, laid left to right under cardRoot with
    /// each card shifted by cardSpacing. Animated cards grow from nothing to full size.
    /// </summary>
    public class SmallCardPool : MonoBehaviour
    {
        [SerializeField]
        private Texture2D _smallPokerAtlas;
        [SerializeField]
        private RectTransform cardRoot;
        [SerializeField]
        private float cardSpacing = 20f;
        [SerializeField]
        private float cardShowTime = 0.2f;

        /// <summary>
        /// Made on the first AddCards from the atlas set in the inspector, then reused.
        /// </summary>
        private SmallCardCreator _creator;
        /// <summary>
        /// Every card made so far, in row order; its count gives the next card's slot.
        /// </summary>
        private readonly List<GameObject> _cards = new List<GameObject>();

        public void SetCards(TCardNo[] cards, bool anim)
        {
            Clear();
            AddCards(cards, anim);
        }

        public void AddCards(TCardNo[] cards, bool anim)
        {
            // Null cards add nothing, so through SetCards they leave the row empty.
            if (cards == null)
            {
                return;
            }
            if (_creator == null)
            {
                _creator = new SmallCardCreator(_smallPokerAtlas);
            }
            foreach (var card in cards)
            {
                var rectTransform = _creator.CreateSprite(card, cardRoot).transform as RectTransform;
                rectTransform.sizeDelta = _creator.GetSpriteSize();
                // The slot comes from the count before adding: with spacing 20, the third card
                // (count 2) sits at x 40.
                rectTransform.anchoredPosition = new Vector2(_cards.Count * cardSpacing, 0);
                _cards.Add(rectTransform.gameObject);
                if (anim)
                {
                    rectTransform.localScale = Vector3.zero;
                    rectTransform.DOScale(Vector3.one, cardShowTime);
                }
            }
        }

        public void Clear()
        {
            foreach (var card in _cards)
            {
                Destroy(card);
            }
            // Emptied after the destroys so the next card starts again at x 0.
            _cards.Clear();
        }
    }
}
