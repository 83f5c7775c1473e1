using System.Collections.Generic;
using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// A list of card sprites laid out as its children: a hand row, a played row or a stack. Each
    /// card is placed CardMargin of a card's size from the last, centred on x, and everything is
    /// scaled by CardScale. The list order drives positions and sibling order.
    /// </summary>
    public class CardListSprite : MonoBehaviour
    {
        List<CardSpriteBase> m_cards = new List<CardSpriteBase>();
        public List<CardSpriteBase> Cards { get { return m_cards; } }

        public int CardCount { get { return m_cards.Count; } }

        /// <summary>
        /// 卡牌坐标偏移，以卡牌宽高为单位
        /// </summary>
        public Vector3 CardMargin;

        /// <summary>
        /// 卡牌显示缩放比例
        /// </summary>
        public float CardScale = 1;

        /// <summary>
        /// 最大卡牌数
        /// </summary>
        public int MaxCardCount;

        /// <summary>
        /// 卡牌排序
        /// </summary>
        public SortType SortType;

        /// <summary>
        /// 卡牌飞入时间
        /// </summary>
        public float CardFlyTime;

        /// <summary>
        /// When set, every laid-out card is turned upright.
        /// </summary>
        public bool AutoRotateChild;

        public AnimationCurve MoveCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));

        public bool IsFull { get { return m_cards.Count >= MaxCardCount; } }

        /// <summary>
        /// Appends a card and makes it a child; fails when the list is full.
        /// </summary>
        public bool AddCard(CardSpriteBase card, bool updatePosition = true)
        {
            if (IsFull)
            {
                DebugWrapper.LogError("AddCard Fail! CardList has Full!!!");
                return false;
            }
            card.transform.SetParent(transform);
            m_cards.Add(card);
            card.transform.SetSiblingIndex(m_cards.Count - 1);
            if (updatePosition)
                UpdateChildrenTransform(true);
            return true;
        }

        /// <summary>
        /// Forgets the card; it is not destroyed, as removed cards move on to another list.
        /// </summary>
        public void RemoveCard(CardSpriteBase card, bool updatePosition = true)
        {
            if (m_cards.Remove(card))
            {
                if (updatePosition)
                    UpdateChildrenTransform(true);
            }
            else
            {
                DebugWrapper.LogError("RemoveCard Fail! ");
            }
        }

        /// <summary>
        /// All or nothing: nothing is added if the cards would pass MaxCardCount. The list is sorted
        /// afterwards.
        /// </summary>
        public bool AddRange(ICollection<CardSpriteBase> cards, bool updatePosition = true)
        {
            if (cards.Count + m_cards.Count > MaxCardCount)
            {
                return false;
            }
            foreach (var item in cards)
            {
                m_cards.Add(item);
                item.transform.SetParent(transform);
            }
            SortCard();
            if (updatePosition)
            {
                UpdateChildrenTransform(false);
            }
            return true;
        }

        /// <summary>
        /// Without destroying children, cards are only forgotten and stay parented here.
        /// </summary>
        public void Clear(bool destroyChildren = true)
        {
            if (destroyChildren)
            {
                foreach (Transform item in transform)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }
            m_cards.Clear();
        }

        /// <summary>
        /// Takes the card sprites that are direct children as the list, in sibling order.
        /// </summary>
        public void InitWithChildren()
        {
            m_cards.Clear();
            foreach (Transform item in transform)
            {
                var card = item.GetComponent<CardSpriteBase>();
                if (card != null)
                    m_cards.Add(card);
            }
        }

        public CardSpriteBase FindWithValue(int value)
        {
            return m_cards.Find(c => c.Value == value);
        }

        public virtual void SortCard()
        {
            if (SortType == SortType.None)
                return;
            m_cards = SortUtility<CardSpriteBase>.Sort(m_cards, SortType);
            UpdateSiblingIndex();
        }

        protected void UpdateSiblingIndex()
        {
            // With a non-positive depth step the first card is drawn first; otherwise the order is
            // reversed so nearer cards draw on top.
            if (CardMargin.z <= 0)
            {
                for (int i = 0; i < m_cards.Count; i++)
                {
                    m_cards[i].transform.SetSiblingIndex(i);
                }
            }
            else
            {
                for (int i = 0; i < m_cards.Count; i++)
                {
                    m_cards[i].transform.SetSiblingIndex(m_cards.Count - i - 1);
                }
            }
        }

        public void UpdateChildrenTransform(bool playAnim)
        {
            for (int i = 0; i < m_cards.Count; i++)
            {
                UpdateChildTransform(i, playAnim);
            }
        }

        public void UpdateChildTransform(int index, bool playAnim)
        {
            var card = m_cards[index];
            var rectTransform = card.rectTransform;
            Rect rect = rectTransform != null ? rectTransform.rect : new Rect();
            float pivotX = rectTransform != null ? rectTransform.pivot.x : 0.5f;

            // Centres the row on x: with 4 cards and pivot 0.5 the offsets run from -1.5 to 1.5
            // card widths times the margin; each card steps CardMargin.y heights up and
            // CardMargin.z in depth.
            Vector3 target = CardScale * new Vector3(CardMargin.x * rect.width * (index - m_cards.Count / 2f + pivotX), CardMargin.y * rect.height * index, index * CardMargin.z);
            card.transform.localScale = Vector3.one * CardScale;
            if (AutoRotateChild)
                card.transform.localRotation = Quaternion.identity;
            if (playAnim)
            {
                CoroutineAnimCreator.PositionToTarget(card, CardFlyTime, target, MoveCurve);
            }
            else
            {
                card.transform.localPosition = target;
            }
        }
    }
}
