/*
 * Recycles card objects. Destroy deactivates a card, detaches it from its area and parks it under
 * cacheRoot, and Create reuses a parked card before instantiating the prefab. allCards holds every
 * card ever instantiated and deadCards holds the parked ones, so LiveCards is their difference.
 */
using Cheers;
using Common;
using SDH;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.Card
{
    [System.Serializable]
    public class CardPool
    {
        [SerializeField]
        private CardObject defaultPrefab;

        [SerializeField]
        private Transform cacheRoot;

        HashSet<ICardObject> allCards = new HashSet<ICardObject>();
        HashSet<ICardObject> deadCards = new HashSet<ICardObject>();

        public ICardObject Create() {
            CardObject card;
            if(deadCards.Count > 0) {
                var c = deadCards.First();
                deadCards.Remove(c);
                c.monoBehaviour.gameObject.SetActive(true);
                // Reused cards get their color mode reset to default, while fresh instances keep
                // the prefab's own.
                c.ColorMode = CardColor.Default;
                return c;
            }
            card = Object.Instantiate(defaultPrefab);
            allCards.Add(card);
            return card;
        }

        /// <summary>
        /// Creates the list lazily, so callers can start with null and afterward test it for
        /// created cards.
        /// </summary>
        public ICardObject Create(ref List<ICardObject> newCards) {
            var card = Create();
            if (newCards == null) {
                newCards = new List<ICardObject>();
            }
            newCards.Add(card);
            return card;
        }

        public void Destroy(ICardObject card) {
            if(card == null) {
                return;
            }
            card.cardArea = null;
            card.monoBehaviour.gameObject.SetActive(false);
            card.transform.SetParent(cacheRoot);
            deadCards.Add(card);
        }

        public IEnumerable<ICardObject> LiveCards {
            get { return allCards.Except(deadCards).Where(c => c != null); }
        }
    }
}
