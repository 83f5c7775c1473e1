/*
 * Attaches a per-action effect to cards entering its area and removes it when they leave. The
 * prefab is chosen by the incoming list's CardAction, and the delay is the entry animation time
 * times addTime; for example 0.4 s × 0.5 gives 0.2 s. caches maps each card to its effect object
 * or its pending coroutine, so a later effect or an exit can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Components
{
    namespace Card
    {
        public class CardEffectAppender : CardAreaListener
        {
            public float addTime;
            [ArrayLabel(typeof(CardAction))]
            public Transform[] actionEffect;

            private struct Effect
            {
                public Transform obj;
                public IEnumerator coroutine;
            }

            private Dictionary<ICardObject, Effect> caches = new Dictionary<ICardObject, Effect>();

            public override void OnCardsIn(CardListObject currentCards, CardListObject inCards, float inTime)
            {
                var action = (int)inCards.cardsAction;
                if (action < 0 || action >= actionEffect.Length || actionEffect[action] == null)
                    return;
                var pref = actionEffect[action];
                AddEffects(pref, inCards, inTime * addTime);
            }

            public override void OnCardsOut(CardListObject currentCards, CardListObject outCards)
            {
                foreach (var card in outCards)
                {
                    if (DestroyEffect(card))
                        caches.Remove(card);
                }
            }

            public void AddEffects(Transform pref, CardListObject inCards, float addTime)
            {
                // Delays under 0.01 s spawn the effect at once. Otherwise a coroutine calls this
                // method again with zero delay.
                bool immi = addTime < 0.01f;
                foreach (var card in inCards){
                    var effect = new Effect();
                    if (immi){
                        var obj = Instantiate(pref);
                        // worldPositionStays is false, so the effect takes the card's local frame.
                        obj.SetParent(card.transform, false);
                        effect.obj = obj;
                    }else{
                        var cor = GameBase.EngineImport.PureCoroutine.Delay(()=>{
                            AddEffects(pref, inCards, 0);
                        }, addTime);
                        StartCoroutine(cor);
                        effect.coroutine = cor;
                    }
                    // DestroyEffect clears any earlier effect on this card but keeps its entry, so
                    // the entry is overwritten here instead of added again.
                    if (DestroyEffect(card)){
                        caches[card] = effect;
                    }else{
                        caches.Add(card, effect);
                    }
                }
            }

            /// <summary>
            /// Stops any pending coroutine and destroys any spawned object, but leaves the
            /// dictionary entry in place. It returns whether an entry existed.
            /// </summary>
            public bool DestroyEffect(ICardObject card)
            {
                if (caches.ContainsKey(card))
                {
                    var cache = caches[card];
                    if (cache.coroutine != null)
                    {
                        StopCoroutine(cache.coroutine);
                    }
                    if (cache.obj != null)
                    {
                        Destroy(cache.obj.gameObject);
                    }
                    return true;
                }
                return false;
            }
        }
    }
}
