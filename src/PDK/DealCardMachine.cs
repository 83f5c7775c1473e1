/*
 * Deals hand cards in rounds, giving one card to each seat layer per round, then has the layers
 * sort and lay out their cards and runs the callback. With animation each card flies in and the
 * coroutine pauses between cards; without it each card is placed at once. StartNew stores the
 * layers, own seat, own cards and marker info that the DealCard coroutine reads. m_CardIndex is
 * the current round, and InstantiateCard, CalcMoveArgs and CardAnim all read it. Only the own
 * seat's cards get face values from m_Cards. With animation, a marker card dealt to seat 0 lands
 * raised and is then lowered.
 */
using System;
using System.Collections;
using Components.Attributes;
using Components.Card;
using ChinesePokerAI;
using UnityEngine;
using UnityEngine.Events;

namespace PDK
{
    [Serializable]
    public class CardInstantiatedEvent : UnityEvent<CardSpriteBase>
    {
    }

    public class DealCardMachine : MonoBehaviour
    {
        public AnimationCurve moveCurve = new AnimationCurve(
                new Keyframe(0f, 0f, 0f, 0f),
                new Keyframe(0.9f, 1f, 135f, 45f),
                new Keyframe(1f, 1f, 0f, 0f)
            );

        [AllowNoneAttribute] public CardSpriteBase CardPrefab;
        public float CardFlyTime = 1f;
        /// <summary>
        /// Pause after each animated card; for example 16 rounds to 3 seats at 0.2 s gives 9.6 s
        /// before the final flight wait.
        /// </summary>
        public float CardDelyTime = 0.2f;

        public float DealerCardTime = 1f;
        /// <summary>
        /// Local distance the marker card is raised on landing in CardAnim and lowered by in
        /// ShowDealerCard.
        /// </summary>
        public float DealerUpDuration = 50;

        private bool m_runAnim = true;

        private CardListSprite[] m_handCardLayers;

        private int m_selfIndex;

        private TCardNo[] m_Cards;
        private TDealedCardsCompletionInfo m_dealerInfo;

        /// <summary>
        /// Current round, which is also the slot each new card is laid out at, since every seat
        /// gets its round-r card in round r.
        /// </summary>
        private int m_CardIndex = 0;

        private CardSpriteBase m_dealerCard;


        public CardInstantiatedEvent onCardInstantiated;

        public void StartNew(CardListSprite[] handCardLayers, int selfIndex, TCardNo[] selfCards,
            TDealedCardsCompletionInfo dealerInfo, Action callback, bool anim)
        {
            m_Cards = selfCards;
            m_selfIndex = selfIndex;
            m_runAnim = anim;
            m_handCardLayers = handCardLayers;
            m_dealerInfo = dealerInfo;

            StartCoroutine(DealCard(callback));
        }

        private IEnumerator DealCard(Action callback)
        {
            m_CardIndex = 0;
            // The number of rounds is the own card count, so every seat receives that many cards.
            while (m_CardIndex < m_Cards.Length)
            {
                for (int seatIndex = 0; seatIndex < m_handCardLayers.Length; seatIndex++)
                {
                    var instantiateCard = InstantiateCard(m_handCardLayers[seatIndex].transform, seatIndex == m_selfIndex);
                    // The marker value is set only with animation, only for seat 0, only in round
                    // markerCardIndex and only when markerCard is nonzero. It overrides any value
                    // InstantiateCard gave the card.
                    if (m_runAnim && (int) m_dealerInfo.markerCard != 0 && seatIndex == 0 &&
                        m_CardIndex == m_dealerInfo.markerCardIndex)
                    {
                        instantiateCard.Value = (int) m_dealerInfo.markerCard;
                        m_dealerCard = instantiateCard;
                    }

                    if (m_runAnim)
                    {
                        StartCoroutine(CardAnim(instantiateCard.transform, CardFlyTime, seatIndex == m_selfIndex));
                        // Yields after each card, so cards start one at a time while earlier ones
                        // are still flying.
                        yield return new WaitForSeconds(CardDelyTime);
                    }
                    else
                    {
                        MoveCardNoAnim(instantiateCard.transform, seatIndex == m_selfIndex);
                    }
                }

                m_CardIndex++;
            }

            if (m_runAnim)
            {
                // Waits one full flight so the last card has landed before the marker card moves.
                yield return new WaitForSeconds(CardFlyTime);

                if (m_dealerCard != null)
                {
                    yield return StartCoroutine(ShowDealerCard());
                }
            }


            // Final order and layout come from each layer, not from the deal order.
            foreach (var parent in m_handCardLayers)
            {
                parent.InitWithChildren();
                parent.SortCard();
                parent.UpdateChildrenTransform(m_runAnim);
            }

            if (m_runAnim)
                yield return new WaitForSeconds(m_handCardLayers[0].CardFlyTime + 0.1f);

            callback?.Invoke();
        }

        IEnumerator ShowDealerCard()
        {
            // Moves the card down by the lift CardAnim added.
            var toPos = m_dealerCard.transform.localPosition - Vector3.up * DealerUpDuration;
            CoroutineAnimCreator.PositionToTarget(m_dealerCard, DealerCardTime, toPos);

            yield return new WaitForSeconds(DealerCardTime + 0.1f);

            // The marker's value is reset to 0 unless the own seat is seat 0, the seat that
            // received it.
            if (m_selfIndex != 0)
            {
                m_dealerCard.Value = 0;
            }
        }

        private CardSpriteBase InstantiateCard(Transform parent, bool isSelf = false)
        {
            var instantiateCard = Instantiate(CardPrefab);
            instantiateCard.transform.SetParent(parent);
            instantiateCard.transform.localScale = Vector3.one;
            // Every card starts at the prefab's world position.
            instantiateCard.transform.position = CardPrefab.transform.position;

            onCardInstantiated.Invoke(instantiateCard);

            if (isSelf)
            {
                instantiateCard.transform.localRotation = Quaternion.Euler(-180, 0, 0);
                // Own cards take the face value for the current round and start flipped to -180 on
                // x; other seats keep the prefab value.
                instantiateCard.Value = (int) m_Cards[m_CardIndex];
            }
            else
            {
                instantiateCard.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            return instantiateCard;
        }

        private void MoveCardNoAnim(Transform from, bool isSelf = false)
        {
            CalcMoveArgs(isSelf, out var toPos, out var toScale, out var toRotate);

            from.localRotation = Quaternion.Euler(toRotate);
            from.localScale = toScale;
            from.localPosition = toPos;
        }

        private void CalcMoveArgs(bool isSelf, out Vector3 toPos, out Vector3 toScale, out Vector3 toRotate)
        {
            float scale, margin;
            if (isSelf)
            {
                scale = RoomCoord.Instance.BottomHandCardCoord.Scale;
                margin = RoomCoord.Instance.BottomHandCardCoord.MarginX;
                toRotate = Vector3.zero;
            }
            else
            {
                scale = RoomCoord.Instance.HandCardCoord.Scale;
                margin = RoomCoord.Instance.HandCardCoord.MarginX;
                toRotate = Vector3.zero;
            }

            toScale = scale * Vector3.one;
            // Spreads slots evenly around x = 0. For example, with MaxCardCount 16 and margin 30,
            // round 0 sits at 30 * (0 - 7.5) = -225 and round 15 at +225. z moves by -0.01 per
            // round.
            toPos = new Vector3(margin * (m_CardIndex - (RoomCoord.Instance.MaxCardCount - 1) / 2f), 0, -0.01f * m_CardIndex);
        }

        private IEnumerator CardAnim(Transform card, float duration, bool isSelf = false)
        {
            var time = Time.realtimeSinceStartup;

            // Depth is set before fromPos is read, and toPos uses the same z, so the flight keeps
            // its depth.
            card.localPosition = new Vector3(card.localPosition.x, card.localPosition.y, -0.01f * m_CardIndex);

            var fromPos = card.localPosition;
            var fromScale = card.localScale;
            // Own cards start at -180 on x, matching InstantiateCard, and turn over during the
            // flight.
            var fromRotate = isSelf ? new Vector3(-180, 0, 0) : card.localEulerAngles;

            CalcMoveArgs(isSelf, out var toPos, out var toScale, out var toRotate);

            // The marker card lands raised so that ShowDealerCard can lower it.
            if (m_dealerCard != null && card.gameObject == m_dealerCard.gameObject)
            {
                toPos += Vector3.up * DealerUpDuration;
            }

            var dis = toPos - card.localPosition;

            // Progress uses real time, so Time.timeScale does not affect the flight.
            var p = (Time.realtimeSinceStartup - time) / duration;
            // Runs at least one frame and stops after the first frame where p passes 1.
            do
            {
                yield return null;
                p = (Time.realtimeSinceStartup - time) / duration;

                // Rotation uses p / 0.6, so the turn finishes at 60% of the flight; Vector3.Lerp
                // clamps t, so the rotation then holds.
                card.localRotation = Quaternion.Euler(Vector3.Lerp(fromRotate, toRotate, p / 0.6f));
                card.localScale = Vector3.Lerp(fromScale, toScale, p);
                card.localPosition = fromPos + dis * moveCurve.Evaluate(p);
            } while (p <= 1);
        }
    }
}
