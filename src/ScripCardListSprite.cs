/*
 * Lays out a row of CardListSprite columns as children of this object. m_cards is the source of
 * truth. AddCard, AddRange and SortCard change it and then rewrite the children's sibling order.
 * UpdateChildrenTransform places each column from its index, either instantly or through a
 * coroutine animation. Callers that pass updatePosition false must lay out afterwards themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using Components.Card;

public class ScripCardListSprite : MonoBehaviour
{
    List<CardListSprite> m_cards = new List<CardListSprite>();
    public List<CardListSprite> Cards{get{return m_cards;}}

    /// <summary>
    /// 卡牌列表动画坐标偏移
    /// </summary>
	public Vector3 CardMargin;
    
    /// <summary>
    /// 卡牌列表显示缩放比例
    /// </summary>
    public float CardScale;

    /// <summary>
    /// 最大卡牌列表数
    /// </summary>
    public int MaxCardCount;

    /// <summary>
    /// 卡牌列表间排序
    /// </summary>
    public SortType SortType;

    /// <summary>
    /// 列表插入消失时间
    /// </summary>
    public float CardFlyTime;
	
    /// <summary>
    /// 列表插拔运动曲线
    /// </summary>
    public AnimationCurve MoveCurve = new AnimationCurve(new Keyframe(0,0,0,0),new Keyframe(1,1,0,0));
   
    public bool IsAniming { get; private set; }

    public bool IsFull { get { return m_cards.Count >= MaxCardCount; } }

    public bool AddCard(CardListSprite card, int index = 0, bool updatePosition = true)
    {
        // index may equal Count, which appends, but may not exceed it. A full row rejects every
        // insert.
        if (IsFull || index < 0 || index > m_cards.Count)
        {
            DebugWrapper.LogError("AddCard Fail! CardList has Full!!!");
            return false;
        }
        card.transform.SetParent(transform);

        //添加到数据容器里        
        m_cards.Insert(index, card);
        // All sibling indices are rewritten so that hierarchy order matches list order after an
        // insert in the middle.
        for (int i = 0; i < m_cards.Count; i++)
        {
            m_cards[i].transform.SetSiblingIndex(i);
        }
        if (updatePosition)
            UpdateChildrenTransform(true, false);
        return  true;
    }

    public void RemoveCard(CardListSprite card, bool updatePosition = true)
    {
        if (m_cards.Remove(card))
        {
            // A removed column's GameObject is destroyed, so it cannot be reused.
            GameObject.Destroy(card.gameObject);
            if (updatePosition)
                UpdateChildrenTransform(true, false);
        }
        else
        {
            DebugWrapper.LogError("RemoveCard Fail! ");
        }
    }

    public void SortCard()
    {
        if (SortType == SortType.None)
            return;
        m_cards = SortUtility<CardListSprite>.Sort(m_cards, SortType);
        UpdateSiblingIndex();
    }

    private void UpdateSiblingIndex()
    {
        // A non-positive z margin puts the first column first in sibling order, and a positive one
        // reverses the order. For example, with 3 columns the first gets sibling index 2.
        if (CardMargin.z <= 0)//首项靠前
        {
            for (int i = 0; i < m_cards.Count; i++)
            {
                m_cards[i].transform.SetSiblingIndex(i);
            }
        }
        else//尾项靠前
        {
            for (int i = 0; i < m_cards.Count; i++)
            {
                m_cards[i].transform.SetSiblingIndex(m_cards.Count - i - 1);
            }
        }
    }

    public void Clear(bool destroyChildren)
    {
        // With false only the list is emptied, and the child objects stay under this transform.
        if (destroyChildren)
        {
            foreach (Transform item in transform)
            {
                GameObject.Destroy(item.gameObject);
            }
        }
        m_cards.Clear();
    }

    public bool AddRange(ICollection<CardListSprite> cards, bool updatePosition = true)
    {
        // Capacity is checked for the whole batch. Holding 3 columns and adding 2 with
        // MaxCardCount 4 returns false and adds nothing.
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

        for (int i = 0; i < m_cards.Count; i++)
        {
            m_cards[i].transform.SetSiblingIndex(i);
        }

        if (updatePosition)
        {
            UpdateChildrenTransform(false, false);
        }

        return true;
    }

    public void UpdateChildrenTransform(bool playAnim, bool childUpdate = false)
    {
        for (int i = 0; i < m_cards.Count; i++)
        {
            UpdateChildTransform(i, playAnim);
            if (childUpdate)
            {
                m_cards[i].UpdateChildrenTransform(playAnim);
            }
        }
    }

    private void UpdateChildTransform(int index, bool playAnim)
    {
        var card = m_cards[index];
        // The layout size comes from the column's first card, so an empty column is skipped with
        // an error.
        if (card.CardCount == 0)
        {
            DebugWrapper.LogError("error! index: " + index);
            return;
        }
        Rect rect = card.Cards[0].rectTransform.rect;

        // x centers the row. With 4 columns and pivot x 0.5, indices 0 to 3 give factors of -1.5,
        // -0.5, 0.5 and 1.5 times the margin and card width. y is the same for every column, z
        // grows by CardMargin.z per index, and all three are scaled by CardScale.
        Vector3 target = CardScale * new Vector3(CardMargin.x * rect.width * (index - m_cards.Count / 2f + card.Cards[0].rectTransform.pivot.x), CardMargin.y * rect.height, index * CardMargin.z);
        if (playAnim)
        {
            IsAniming = true;
            card.transform.localScale = Vector3.one * CardScale;
            card.transform.localRotation = Quaternion.identity;
            // IsAniming is cleared by the animation's completion callback.
            CoroutineAnimCreator.PositionToTarget(card, CardFlyTime, target, MoveCurve, () => { IsAniming = false; });
        }
        else
        {
            card.transform.localPosition = target;
            card.transform.localScale = Vector3.one * CardScale;
            card.transform.localRotation = Quaternion.identity;
        }
    }

    public float CalcIndexPosition(int index, float colWidth)
    {
        // This uses the same x rule as UpdateChildTransform, but without the pivot term and with
        // the given width.
        return CardScale * CardMargin.x * colWidth* (index - m_cards.Count / 2f);
    }
}
