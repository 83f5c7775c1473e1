/*
 * Lets the player rearrange hand cards by dragging a card onto another column or into a gap
 * between columns. Init subscribes OnDragCard to every card except those in locked columns of more
 * than two equal cards, which are tinted CanNotDragColor instead. During a drag the card follows
 * the pointer clamped to the drag area's world bounds. PointerInCardListIndex turns the pointer's
 * x into a target column or gap, and the target is highlighted or the insert marker shown. On
 * release the card joins the target column or a new column at the gap, an emptied source column is
 * removed, and the hand is laid out again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Components.Card;
using Components.UI;
using System.Collections.Generic;

public class HandCardDragManager : MonoBehaviour
{
    /// <summary>
    /// 可以看到插入标签提示的比例
    /// </summary>
    public float DragInsertScale = 0.25f;

    struct DragCoord
    {
        /// <summary>
        /// 如果是插入操作，不改变CardList的数量
        /// </summary>
        public int OriginalIndex;
        /// <summary>
        /// -1：前插入
        ///  0：不插入
        ///  1：后插入
        /// </summary>
        public int Offset;
        public bool IsInsert { get { return Offset != 0; } }
        /// <summary>
        /// Inserting before column i puts the new column at i, after it at i + 1; OriginalIndex 2
        /// with Offset 1 gives 3, with Offset -1 or 0 gives 2.
        /// </summary>
        public int CalcIndex { get { return Offset <= 0 ? OriginalIndex : OriginalIndex + Offset; } }
    }

    public RectTransform DragAreaTransform;

    /// <summary>
    /// Start overwrites these with the drag area rect's min and max world corners, which updatePos
    /// clamps the pointer to.
    /// </summary>
    public Vector3 DragBoundsLeftTop;
    public Vector3 DragBoundsBottomRight;

    public Color CanNotDragColor;
    public Color DragTargetColor;
    public GameObject CardDragEffect;
    public GameObject CardInsertFlag;

    /// <summary>
    /// 手牌vc
    /// </summary>
    private ScripCardListSprite m_HandCardList;

    /// <summary>
    /// Card position at drag start moved 0.1 toward -z; the card is placed at this plus the
    /// pointer's movement since the press.
    /// </summary>
    private Vector3 startCardPos;
    private Vector3 startPointerPos;
    private Vector3 curPointerPos;

    private CardSpriteBase m_dragingCard;
    private int m_sourceIndex;
    /// <summary>
    /// Highlighted column or insertion gap, depending on m_isInsert; StopDrag sets it to -1.
    /// </summary>
    private int m_targetIndex;
    private bool m_isInsert;

    void Start()
    {
        DragBoundsLeftTop = DragAreaTransform.TransformPoint(DragAreaTransform.rect.xMin, DragAreaTransform.rect.yMin, 0);
        DragBoundsBottomRight = DragAreaTransform.TransformPoint(DragAreaTransform.rect.xMax, DragAreaTransform.rect.yMax, 0);
    }

    public void Init(ScripCardListSprite handCardList)
    {
        m_HandCardList = handCardList;
        foreach (var cls in m_HandCardList.Cards)
        {
            // Locked columns get no drag handlers, and ResetTargetColor keeps them tinted.
            if (cls.CardCount > 2 && CardHelper.IsListContentAllEqual(cls))
            {
                SetListColor(cls, CanNotDragColor);
            }
            else
            {
                foreach (var c in cls.Cards)
                {
                    c.Drag += OnDragCard;
                }
            }
        }
    }

    /// <summary>
    /// Cancels any drag in progress before a column leaves the hand; the two *Out methods also
    /// unsubscribe the cards that leave.
    /// </summary>
    public void CardListWillRemoved(CardListSprite cls)
    {
        if (m_dragingCard != null)
        {
            StopDrag();
        }
    }

    public void CardsHasOut(IEnumerable<CardSpriteBase> cards)
    {
        foreach (var c in cards)
        {
            c.Drag -= OnDragCard;
        }
        if (m_dragingCard != null)
        {
            StopDrag();
        }
    }

    public void CardHasOut(CardSpriteBase card)
    {
        card.Drag -= OnDragCard;
        if (m_dragingCard != null)
        {
            StopDrag();
        }
    }

    private void OnDragCard(object sender, DragEventArgs e)
    {
        // While the hand animates, every drag event is dropped, both a new drag and moves of one
        // in progress.
        if (m_HandCardList.IsAniming)
            return;
        var card = sender as CardSpriteBase;
        if (card == null) return;
        if (e.Type == DragType.BeginDrag)
        {
            StartDrag(card);
            // The press position is the reference point, so the card keeps its offset from where
            // the pointer went down.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(DragAreaTransform, e.EventData.pressPosition, e.EventData.pressEventCamera, out startPointerPos);
        }
        else if (e.Type == DragType.Draging)
        {
            if (m_dragingCard == null)
            {
                return;
            }
            updatePos(card, e.EventData);
        }
        else if (e.Type == DragType.Stop)
        {
            if (m_dragingCard == null)
            {
                return;
            }
            updatePos(card, e.EventData);

            // The source is looked up first, while the card still sits in its original column.
            CardListSprite srcCardList = null;
            //寻找源列表和目标列表
            foreach (var cls in m_HandCardList.Cards)
            {
                if (cls.Cards.Contains(card))
                {
                    srcCardList = cls;
                    break;
                }
            }
            // A drop into a column is refused when that column is the source, full or locked; the
            // source just lays out again, putting the card back in its slot.
            if (!m_isInsert)
            {
                CardListSprite targetCardList = m_HandCardList.Cards[m_targetIndex];
                if (srcCardList == targetCardList || targetCardList.IsFull || targetCardList.CardCount > 2 && CardHelper.IsListContentAllEqual(targetCardList))
                {
                    srcCardList.UpdateChildrenTransform(true);
                    StopDrag();
                    return;
                }
            }

            if (!m_isInsert)
            {
                m_HandCardList.Cards[m_targetIndex].AddCard(card, true);
            }
            else
            {
                InsertNewCardList(m_targetIndex, card);
            }
            //从原位置去除
            srcCardList.RemoveCard(card, false);

            StopDrag();

            // A column emptied by the move is removed from the hand.
            if (srcCardList.CardCount == 0)
            {
                m_HandCardList.RemoveCard(srcCardList, false);
            }
            else
            {
                srcCardList.UpdateChildrenTransform(true);
            }

            //刷新手牌区域布局
            m_HandCardList.UpdateChildrenTransform(true, false);
        }
    }

    private void InsertNewCardList(int index, CardSpriteBase card)
    {
        CardListSprite cardList = CardHelper.GenerateNewCardList(m_HandCardList.transform);
        m_HandCardList.AddCard(cardList, index, false);

        cardList.transform.position = card.transform.position;
        cardList.AddCard(card, true);
        cardList.SortType = SortType.CountValueDesc;
    }


    /// <summary>
    /// 计算指针位置应该插入的手牌区位置
    /// </summary>
    /// <param name="pointer"></param>
    /// <returns></returns>
    private DragCoord PointerInCardListIndex(Vector2 pointer)
    {
        var dragCoord = new DragCoord();

        for (int i = 0; i < m_HandCardList.Cards.Count; i++)
        {
            dragCoord.OriginalIndex = i;

            CardListSprite cardList = m_HandCardList.Cards[i];
            // Cards overlap by CardMargin.x of a card width: 3 cards 100 wide at scale 1 with
            // margin 0.5 give 100 * (2 * 0.5 + 1) = 200. Cards[0] is read, so every column must
            // hold a card.
            float clWidth = cardList.CardScale * cardList.Cards[0].rectTransform.rect.width * ((cardList.CardCount - 1) * cardList.CardMargin.x + 1);

            // Columns are checked in order and the first whose right edge is at or past the
            // pointer wins, so a pointer left of all columns lands in the first.
            float cardListRight = cardList.transform.TransformPoint(clWidth / 2, 0, 0).x;
            if (pointer.x <= cardListRight)
            {
                float cardListLeft = cardList.transform.TransformPoint(-clWidth / 2, 0, 0).x;
                // For a column from x 0 to 200 with scale 0.25, x above 150 inserts after, x at or
                // below 50 inserts before, and the middle drops into the column.
                float insertDragWidth = (cardListRight - cardListLeft) * DragInsertScale;
                if (pointer.x > cardListRight - insertDragWidth)
                    dragCoord.Offset = 1;
                else if (pointer.x > cardListLeft + insertDragWidth)
                    dragCoord.Offset = 0;
                else
                    dragCoord.Offset = -1;
                return dragCoord;
            }
        }
        // Past the last column the card is inserted after it, so CalcIndex equals the column
        // count.
        dragCoord.Offset = 1;
        return dragCoord;
    }

    private void updatePos(CardSpriteBase card, PointerEventData data)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(DragAreaTransform, data.position, data.pressEventCamera, out curPointerPos);
        // Clamping keeps the card inside the drag area even when the pointer leaves it.
        curPointerPos.x = Mathf.Clamp(curPointerPos.x, DragBoundsLeftTop.x, DragBoundsBottomRight.x);
        curPointerPos.y = Mathf.Clamp(curPointerPos.y, DragBoundsLeftTop.y, DragBoundsBottomRight.y);
        card.transform.position = startCardPos + curPointerPos - startPointerPos;
        CardDragEffect.transform.position = new Vector3(card.transform.position.x, card.transform.position.y, CardDragEffect.transform.position.z);

        var dragCoord = PointerInCardListIndex(curPointerPos);
        int index = dragCoord.CalcIndex;
        bool isInsert = dragCoord.IsInsert;
        if (index != m_targetIndex)
        {
            ResetTargetColor();

            m_targetIndex = index;

            if (!isInsert && m_targetIndex > -1 && m_targetIndex < m_HandCardList.Cards.Count)
            {
                SetListColor(m_HandCardList.Cards[m_targetIndex], DragTargetColor);
                // The dragged card may belong to the highlighted column, so it is set back to
                // white.
                m_dragingCard.SetColor(Color.white);
            }
        }
        else if (isInsert != m_isInsert)
        {
            if (isInsert)
                ResetTargetColor();
            else if (m_targetIndex > -1 && m_targetIndex < m_HandCardList.Cards.Count)
            {
                SetListColor(m_HandCardList.Cards[m_targetIndex], DragTargetColor);
                m_dragingCard.SetColor(Color.white);
            }
        }
        m_isInsert = isInsert;

        if (m_isInsert)
        {
            float pos = m_HandCardList.CalcIndexPosition(m_targetIndex, card.rectTransform.rect.width);
            CardInsertFlag.transform.position = m_HandCardList.transform.TransformPoint(pos, 140, -10);
        }
        CardInsertFlag.SetActive(m_isInsert);
    }

    private void StartDrag(CardSpriteBase card)
    {
        m_dragingCard = card;
        startCardPos = card.transform.position;
        startCardPos.z -= 0.1f;
        CardDragEffect.transform.position = new Vector3(startCardPos.x, startCardPos.y, startCardPos.z - 0.1f);
        CardDragEffect.SetActive(true);
    }

    private void StopDrag()
    {
        ResetTargetColor();
        m_dragingCard = null;
        m_targetIndex = -1;
        m_isInsert = false;
        CardDragEffect.SetActive(false);
        CardInsertFlag.SetActive(false);
    }

    private void ResetTargetColor()
    {
        if (m_targetIndex > -1 && m_targetIndex < m_HandCardList.Cards.Count)
        {
            var cl = m_HandCardList.Cards[m_targetIndex];
            bool srcGood = cl.CardCount < 3 || !CardHelper.IsListContentAllEqual(cl);
            // Locked columns return to CanNotDragColor rather than white.
            SetListColor(m_HandCardList.Cards[m_targetIndex], srcGood ? Color.white : CanNotDragColor);
        }
    }

    void SetListColor(CardListSprite list, Color color)
    {
        foreach (var c in list.Cards)
        {
            c.SetColor(color);
        }
    }
}
