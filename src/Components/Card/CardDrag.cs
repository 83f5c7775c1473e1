/*
 * Lets the player drag a card inside the one area named by the model, to regroup cards. The world
 * selector sends input on the "Cards" layer through IDragListener. A press becomes a drag only
 * after the pointer passes a small threshold; the card then follows the pointer. FindNewPosition
 * chooses whether to join the nearest card's group or insert a new group between two groups, and
 * SetEffect previews that choice. On release, SetNewPosition writes the new groupId and groupValue
 * and re-sorts the area. Auto-grouping is turned off while dragging and on again when the model
 * forbids dragging.
 */
using UnityEngine;

using AllowNoneAttribute = Components.Attributes.AllowNoneAttribute;

namespace Components.Card
{
    using Cam;
    using WorldInput;

    /// <summary>
    /// 拖牌
    /// </summary>
    public struct CardDragModel
    {
        public CardAreaType cardArea;
        public int cardAreaIndex;
        public bool canDrag;
        public CardDragModel(CardAreaType cardArea, int cardAreaIndex, bool canDrag)
        {
            this.cardArea = cardArea;
            this.cardAreaIndex = cardAreaIndex;
            this.canDrag = canDrag;
        }
    }

    public class CardDragger : ModelingViewInTime<CardDragModel> , IDragListener
    {
        protected override void UpdateModel(CardDragModel model, ref float timeTaken)
        {
            this.model = model;
            if (!model.canDrag)
            {
                // With dragging disabled, the area's valuer takes back control of grouping.
                var layout = cardManager.GetCardArea(model.cardArea, model.cardAreaIndex).safeLayout as CardsLayout;
                if (layout != null && layout.Valuer != null)
                    layout.Valuer.AutoGroup = true;
            }
        }

        private CardManager cardManager
        {
            get { return CardManager.Instance; }
        }

        private void Awake()
        {
            App.worldSelector.RegisterLayer("Cards", this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            App.worldSelector.UnregisterLayer("Cards", this);
        }

        Camera cam { get { return CameraManager.FindInstance.CurrentMainCamera; } }

        WorldInput.DragStatus dragStatus;
        CardDragModel model;

        bool IDragListener.IsDragging
        {
            get
            {
                // Counts the pre-drag phase as dragging, unlike the public IsDragging, which needs
                // a card that has actually been taken.
                return dragStatus.IsDragging || dragStatus.IsPreDragging;
            }
        }

        int IDragListener.LayerMaskOnDragging { get { return 0; } }

        bool IDragListener.StartDrag(Vector3 mousePos, Camera camera, RaycastHit hit, bool isOverUI)
        {
            if (isOverUI)
                return false;
            if (!CanDrag)
                return false;
            // Looks for the card on the hit collider or one of its parents, so a hit on a child
            // collider still finds the card.
            var dragObj = (hit.collider.transform.GetComponentInParent(typeof(ICardObject))) as ICardObject;
            if (dragObj == null)
            {
                dragStatus.Clear();
                return false;
            }
            dragStatus = new WorldInput.DragStatus((MonoBehaviour)dragObj, mousePos, camera, WorldInput.DragStatus.CalPreDragPixelSqr(5));
            return true;
        }

        void IDragListener.DoDragging(Vector3 mousePos, RaycastHit hit, bool isOverUI)
        {
            // Once the pointer passes the threshold, the drag starts from the press position, not
            // the current one, so the card does not jump by the threshold distance.
            if (dragStatus.CanStartDrag(mousePos))
            {
                dragStatus.StartDrag();
                StartDrag(cam, (ICardObject)dragStatus.dragObj, dragStatus.startMousePos);
            }
            else if (!dragStatus.IsDragging) return;

            // IsDragging is false when the public StartDrag rejected the card, so no movement is
            // applied.
            if (IsDragging)
            {
                DoDragging(cam, mousePos);
            }
        }

        bool IDragListener.StopDrag(Vector3 mousePos)
        {
            // A release before the threshold was passed only clears the status and reports that
            // nothing was dragged.
            if (!dragStatus.IsDragging)
            {
                dragStatus.Clear();
                return false;
            }
            if (IsDragging)
            {
                StopDrag(mousePos);
                return true;
            }
            return false;
        }

        public bool CanDrag { get { return model.canDrag; } }

        public bool IsDragging { get { return draggingCard != null; } }

        ICardObject draggingCard;

        Vector3 screenPositionOffset;

        Vector3 cardSize;
        /// <summary>
        /// 比例
        /// </summary>
        public Vector3 dragLocalOffset;

        public float xAddToGroup = 0.3f;

        public void StartDrag(Camera camera, ICardObject card, Vector3 mousePos)
        {
            // Refuses cards from another area and lowlighted cards.
            if (!IsValidCard(card) || !CanEditByDrag(card)) return;

            if (draggingCard != null)
            {
                // Ends any earlier drag first so that only one card is ever moved.
                StopDrag(default(Vector3));
            }
            draggingCard = card;

            var layout = card.cardArea.safeLayout as CardsLayout;
            if (layout != null && layout.Valuer != null)
                layout.Valuer.AutoGroup = false;

            cardSize = card.size;
            // dragLocalOffset is a fraction of the card size per axis. For example, (0, 0.5, 0)
            // with size (2, 3, 0) lifts the card 1.5 local units.
            card.transform.localPosition += Vector3.Scale(dragLocalOffset, cardSize);
            // Stores the cursor-to-card gap in screen space so the card stays at the same spot
            // under the cursor during DoDragging.
            screenPositionOffset = camera.WorldToScreenPoint(card.transform.position) - mousePos;
        }

        public void DoDragging(Camera camera, Vector3 mousePos)
        {
            // A card that left the model's area mid-drag is dropped without being placed.
            if (draggingCard == null || !IsValidCard(draggingCard))
            {
                draggingCard = null;
                return;
            }

            var currentScreenPosition = screenPositionOffset + mousePos;
            var currentPosition = camera.ScreenToWorldPoint(currentScreenPosition);
            draggingCard.transform.position = currentPosition;
            FindNewPosition();
            SetEffect();
        }

        public void StopDrag(Vector3 mousePos)
        {
            if (draggingCard == null || !IsValidCard(draggingCard))
            {
                draggingCard = null;
                return;
            }

            // CancelDrag must run after SetNewPosition, which still reads both target cards. It
            // clears draggingCard last because SetEffect reads that card's area.
            SetNewPosition();
            CancelDrag();
        }

        public void CancelDrag()
        {
            closedCard = null;
            secondClosedCard = null;
            SetEffect();
            draggingCard = null;
        }

        [AllowNone]
        public GameObject insertEffect;

        private ICardObject closedCard;
        private ICardObject secondClosedCard;

        /// <summary>
        /// No second target means the card joins closedCard's group. Otherwise a new group is
        /// inserted between the two groups.
        /// </summary>
        private bool NeedAddGroup { get { return secondClosedCard == null; } }

        private bool IsValidCard(ICardObject card)
        {
            return model.cardArea == card.cardArea.areaType && model.cardAreaIndex == card.cardArea.areaIndex;
        }

        private bool CanEditByDrag(ICardObject card)
        {
            return card.ColorMode != CardColor.Lowlight;
        }

        private int FindSameGroupCardCount(ICardObject card)
        {
            var list = card.cardArea.Cards;
            int count = 0;
            foreach (var c in list)
            {
                if (c != draggingCard)
                {
                    // The card passed in counts itself, so the result is the size of its group
                    // without the dragged card.
                    if (c.ValueInCards.groupId == card.ValueInCards.groupId)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        private void FindNewPosition()
        {
            closedCard = null;
            secondClosedCard = null;
            var list = draggingCard.cardArea.Cards;
            // All cards share CardRoot as parent (see AddInCard), so their local x values can be
            // compared directly.
            float dragPos = draggingCard.transform.localPosition.x;
            float dist = float.MaxValue;
            foreach (var card in list)
            {
                if (card != draggingCard)
                {
                    var value = Mathf.Abs(card.transform.localPosition.x - dragPos);
                    if (dist > value)
                    {
                        dist = value;
                        closedCard = card;
                    }
                }
            }
            if (closedCard == null)
                return;

            // Joins the nearest group only when that card is editable, its group has fewer than 5
            // other cards, and the card is close enough. With width 1.0 and xAddToGroup 0.3, that
            // means within 0.3 units.
            if (CanEditByDrag(closedCard) && FindSameGroupCardCount(closedCard) < 5 && dist < xAddToGroup * cardSize.x)
                return;

            dist = float.MaxValue;

            foreach (var card in list)
            {
                if (card != draggingCard)
                {
                    // The second target is the nearest card from any group other than
                    // closedCard's, marking where a new group would go.
                    if (card.ValueInCards.groupId != closedCard.ValueInCards.groupId)
                    {
                        var value = Mathf.Abs(card.transform.localPosition.x - dragPos);
                        if (dist > value)
                        {
                            dist = value;
                            secondClosedCard = card;
                        }
                    }
                }
            }
            // With only one other group, the new group is placed beside the nearest card.
            if (secondClosedCard == null)
                secondClosedCard = closedCard;
        }

        /// <summary>
        /// 只是设置效果
        /// </summary>
        private void SetEffect()
        {
            foreach (var card in draggingCard.cardArea.Cards)
            {
                if (card != draggingCard && card.ColorMode != CardColor.Lowlight)
                {
                    // Highlights the group that the card would join. Lowlighted cards keep their
                    // colour.
                    bool isEffect = NeedAddGroup && closedCard != null && card.ValueInCards.groupId == closedCard.ValueInCards.groupId;
                    card.ColorMode = isEffect ? CardColor.Highlight : CardColor.Default;
                }
            }
            if (insertEffect == null) return;
            if (NeedAddGroup)
            {
                insertEffect.SetActive(false);
            }
            else
            {
                var pos = insertEffect.transform.position;
                float posA = closedCard.transform.position.x;
                float posB = secondClosedCard.transform.position.x;
                float pos0 = draggingCard.transform.position.x;
                float posMin = Mathf.Min(posA, posB);
                float posMax = Mathf.Max(posA, posB);
                // Places the insert marker half a card outside the nearer side, or midway between
                // the two cards. With posA 2, posB 4 and width 1: pointer at 1 gives 1.5, at 3
                // gives 3, and at 5 gives 4.5.
                if (pos0 < posMin){
                    pos.x = posMin - cardSize.x / 2;
                }else if (pos0 < posMax){
                    pos.x = (posMin + posMax) / 2;
                }else{
                    pos.x = posMax + cardSize.x / 2;
                }
                insertEffect.transform.position = pos;
                insertEffect.SetActive(true);
            }
        }

        private void SetNewPosition()
        {
            // With no other card in the area there is no target, and the layout simply puts the
            // card back.
            if (closedCard == null)
            {
                draggingCard.cardArea.ReSort(false);
                return;
            }

            var groupIdNew = closedCard.ValueInCards.groupId;
            var groupValueNew = closedCard.ValueInCards.groupValue;

            var groupId = groupIdNew;
            var groupValue = groupValueNew;

            if (!NeedAddGroup)
            {
                {
                    var cardValue1 = secondClosedCard.ValueInCards;
                    var groupValue1 = secondClosedCard.ValueInCards.groupValue;

                    float posA = closedCard.transform.position.x;
                    float posB = secondClosedCard.transform.position.x;
                    float pos0 = draggingCard.transform.position.x;
                    float posMin = Mathf.Min(posA, posB);
                    float posMax = Mathf.Max(posA, posB);
                    // Tests whether groupValue rises toward the left on screen, which flips which
                    // end gets the max+1 value. In the same-direction case, with A value 2 at x 2
                    // and B value 3 at x 4, dropping left gives 2, between gives 3, and right
                    // gives 4.
                    if (groupValue > groupValue1 != posA > posB){
                        if (pos0 < posMin){
                            groupValue = Mathf.Max(groupValue, groupValue1) + 1;
                        }else if (pos0 < posMax){
                            groupValue = Mathf.Max(groupValue, groupValue1);
                        }else{
                            groupValue = Mathf.Min(groupValue, groupValue1);
                        }
                    }else{
                        if (pos0 < posMin){
                            groupValue = Mathf.Min(groupValue, groupValue1);
                        }else if (pos0 < posMax){
                            groupValue = Mathf.Max(groupValue, groupValue1);
                        }else{
                            groupValue = Mathf.Max(groupValue, groupValue1) + 1;
                        }
                    }
                }

                int newGroupId = int.MinValue;

                foreach (var cardObj in draggingCard.cardArea.Cards)
                {
                    var cardValue = cardObj.ValueInCards;
                    if (cardObj != draggingCard)
                    {
                        if (cardValue.groupId > newGroupId)
                        {
                            newGroupId = cardValue.groupId;
                        }
                        // Moves every other card at or past the chosen value up by one to make
                        // room. ValueInCards is read into a local, changed and written back.
                        if (cardValue.groupValue >= groupValue)
                        {
                            cardValue.groupValue++;
                            cardObj.ValueInCards = cardValue;
                        }
                    }
                }
                // One above the largest existing groupId, so the new group's id is not shared with
                // any other card.
                groupId = newGroupId + 1;
            }

            var cardValue0 = draggingCard.ValueInCards;
            cardValue0.groupId = groupId;
            cardValue0.groupValue = groupValue;
            draggingCard.ValueInCards = cardValue0;
            draggingCard.cardArea.ReSort(false);
        }
    }
}
