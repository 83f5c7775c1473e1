/*
 * Drives card picking in one area from CardSelectModel messages. It registers as click listener on
 * the Cards world layer, toggles or reports clicked cards, lets advisors add or remove cards,
 * validates the selection and updates the confirm and pass buttons. Clicks on cards in other areas
 * may switch layouts but never change the selection. With a DragLineHitListener, card selection
 * follows the drag line instead of plain clicks, and the confirm button can follow the selected
 * cards on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Components;
using GameBase;
using Components.Attributes;
using Components.WorldInput;
using ChinesePokerAI;
using Components.Card.Updater;
using Common;
using SDH;
using Components.Cam;

namespace Components.Card
{
    public class CardSelector : ModelingViewInTime<CardSelectModel>, IClickListener
    {

        [AllowNone]
        [SerializeField]
        private Button btnConfirm;
        [AllowNone]
        [SerializeField]
        private Text txtConfirm;

        [AllowNone]
        [SerializeField]
        private Button btnPass;

        [SerializeField]
        private CardArea cardArea;
        [AllowNone]
        [SerializeField]
        private LayoutSwitcher baseAreaSwitcher;
        [SerializeField]
        private LayoutSwitcher[] areaSwitchers;
        [SerializeField]
        private bool autoMoveBtnConfirm;
        [SerializeField]
        private bool unselectByEmptyAreaClick;

        [AllowNone]
        [SerializeField]
        private DragLineHitListener dragLineHitListener;

        /// <summary>
        /// Lazily cached anchored position of the confirm button, read on the first MoveBtn and
        /// used when the button is not auto-placed.
        /// </summary>
        private Vector2? _anchPosBtnConfirm;
        private Vector2 anchPosBtnConfirm { get { if (!_anchPosBtnConfirm.HasValue)
                    _anchPosBtnConfirm = ((RectTransform)btnConfirm.transform).anchoredPosition;
                return _anchPosBtnConfirm.Value;
            }
        }
        private Vector2 btnConfirmDefaultPos;
        [AllowNone]
        [SerializeField]
        private Canvas uiCanvas;
        [SerializeField]
        private Vector2 offsetIfAuto;

        /// <summary>
        /// Acts as a default model on the Hand area until the first message arrives.
        /// </summary>
        private CardSelectModel model = new CardSelectModel() { cardArea = CardAreaType.Hand };
        private ICardObject draggingCard;
        protected override void UpdateModel(CardSelectModel model, ref float timeTaken)
        {
            // A ban-only refresh keeps the rest of the current model, so the advisors and
            // callbacks survive.
            if (model.onlyRefreshBanInteract)
            {
                this.model.banInteract = model.banInteract;
            }
            else
            {
                this.model = model;
            }

            if (model.action == CardAction.PutBase && SDHAudioSourceMgr.Instance != null)
            {
                SDHAudioSourceMgr.Instance.PlayPickingBaseCards();
            }

            // Reruns the advisors and button state against the inspector-assigned area without a
            // clicked card.
            UpdateByModel(cardArea);
        }

        void Awake()
        {
            App.worldSelector.RegisterLayer("Cards", this);
            if (btnConfirm != null)
            {
                btnConfirmDefaultPos = (btnConfirm.transform as RectTransform).anchoredPosition;
            }
            // Drag start and every drag hit both select through SelectOnDraging; stopping clears
            // the last dragged card.
            if (dragLineHitListener)
            {
                dragLineHitListener.OnStart = SelectOnDraging;
                dragLineHitListener.OnDraging = SelectOnDraging;
                dragLineHitListener.OnStop = StopDrag;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            App.worldSelector.UnregisterLayer("Cards", this);
        }

        bool IClickListener.OnClick(bool hitted, RaycastHit hit, bool isOverUI)
        {
            if (isOverUI || model.banInteract)
            {
                return false;
            }
            ICardObject card = null;
            if (hitted)
            {
                card = hit.collider.transform.GetComponentInParent<ICardObject>();
            }
            // With a drag listener, card hits are left to the drag path, so only empty clicks
            // reach OnCardClick here; the method returns true only when a card was hit.
            if (card == null || !dragLineHitListener)
                OnCardClick(card);
            return card != null;
        }

        public void OnConfirmClick()
        {
            model.selector(CardsToNos(cardArea.selectingCards));
        }

        public void OnPassClick()
        {
            model.selector(null);
        }

        /// <summary>
        /// Requires card.cardArea to be set.
        /// </summary>
        private bool isCardValid(ICardObject card)
        {
            var area = card.cardArea;
            return area.areaType == model.cardArea && area.areaIndex == model.cardAreaIndex;
        }

        /// <summary>
        /// For each number, flips the first card FindCards returns for it; returns true when at
        /// least one number matched and false for null or empty input.
        /// </summary>
        private bool ChangeCard(TCardNo[] target, bool toSelected)
        {
            if (target != null && target.Length > 0)
            {
                var count = 0;
                for (int i = 0; i < target.Length; i++)
                {
                    var arr = cardArea.FindCards(target[i], !toSelected);
                    if (arr.Length > 0)
                    {
                        arr[0].isSelected = toSelected;
                        ++count;
                    }
                }
                if (count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The advisor gets the current selection and the clicked card's value, or 0 when no card
        /// is given; after it adds or removes cards, the selection is read again before validating.
        /// </summary>
        private void UpdateByModel(CardArea cardArea, ICardObject card = null, bool needChange = false)
        {
            var isChanged = false;
            var cards = cardArea.selectingCards;
            var curValue = CardsToNos(cards);
            var isSelecting = card == null || card.isSelected;
            var newValue = (TCardNo)(card == null ? 0 : card.Value);
            // A deselect click uses advisorOfCancel, while a select click or a model refresh uses
            // advisor.
            var advisor = isSelecting ? model.advisor : model.advisorOfCancel;
            if (advisor != null)
            {
                var result = advisor(curValue, newValue);
                isChanged |= ChangeCard(result.needAdd, true);
                isChanged |= ChangeCard(result.needRemove, false);
                if (isChanged)
                {
                    cards = cardArea.selectingCards;
                    curValue = CardsToNos(cards);
                }
            }
            var isValid = model.validator == null || model.validator(curValue);
            var txt = string.Empty;
            switch (model.action)
            {
                case CardAction.PutBase:
                    // For PutBase an invalid selection shows its count out of 8, so 5 selected
                    // cards give 5/8; actions other than PutBase and Out leave the text empty.
                    txt = isValid ? "扣底" : string.Format("{0}/8", curValue.Length);
                    break;
                case CardAction.Out:
                    txt = "出牌";
                    break;
            }
            if (txtConfirm != null)
            {
                txtConfirm.text = txt;
            }
            if (btnConfirm != null)
            {
                btnConfirm.interactable = isValid;
                btnConfirm.gameObject.SetActive(model.canSelect);
            }
            if (btnPass != null)
            {
                btnPass.gameObject.SetActive(model.canPass);
            }
            // The area is re-sorted only when the selection changed, so plain refreshes leave the
            // cards where they are.
            if (isChanged || needChange)
            {
                cardArea.ReSort(true);
            }
            // The button is auto-placed only while something is selected.
            MoveBtn(curValue.Length > 0, cardArea.Cards);
        }

        private void OnCardClick(ICardObject card)
        {
            if (card == null)
            {
                if (unselectByEmptyAreaClick)
                {
                    UnselectAll(cardArea);
                }
                return;
            }
            // Layout switching runs before the area check, so clicks on other areas still switch
            // views; only the first matching switcher in areaSwitchers fires.
            if (baseAreaSwitcher != null && baseAreaSwitcher.CanSwitch(card.cardArea))
            {
                baseAreaSwitcher.Switch();
            }
            foreach (var layout in areaSwitchers)
            {
                if (layout != null && layout.CanSwitch(card.cardArea))
                {
                    layout.Switch();
                    break;
                }
            }
            if (!isCardValid(card))
            {
                return;
            }
            // Click mode marks the card selected and reports it, without toggling or running
            // advisors.
            if (model.clickMode)
            {
                if (model.clicker != null)
                {
                    card.isSelected = true;
                    model.clicker((TCardNo)card.Value);
                }
                return;
            }
            card.isSelected = !card.isSelected;

            UpdateByModel(card.cardArea, card, true);
        }

        private void UnselectAll(CardArea cardArea)
        {
            // Only hand areas can be cleared by an empty click.
            if (cardArea.areaType != CardAreaType.Hand)
            {
                return;
            }
            foreach (var card in cardArea.Cards)
            {
                card.isSelected = false;
            }
            UpdateByModel(cardArea, null, true);
        }

        private void MoveBtn(bool auto, List<ICardObject> allCards)
        {
            if (btnConfirm == null)
            {
                return;
            }
            var rt = btnConfirm.transform as RectTransform;
            Vector2 pos = anchPosBtnConfirm;
            // Viewport position minus anchorMax, scaled by the canvas pixel size and divided by
            // the scale factor, gives an anchored offset in canvas units; viewport x 0.6 with
            // anchorMax x 0.5 on a 1920-pixel canvas at scale 1 gives 192, and then offsetIfAuto
            // is added.
            if (autoMoveBtnConfirm && auto)
            {
                if (CameraManager.HasInstance && CameraManager.CurrentInstance.isMainCameraFocusDesk())
                {
                    var worldPos = TopPosition(allCards);
                    pos = CameraManager.main.WorldToViewportPoint(worldPos).ToVector2() - rt.anchorMax;
                    pos = pos.WithMulX(uiCanvas.pixelRect.width).WithMulY(uiCanvas.pixelRect.height);
                    pos /= uiCanvas.scaleFactor;
                    pos += offsetIfAuto;
                }
                else
				{
                    // Camera views off the desk fall back to the position captured in Awake.
                    pos = btnConfirmDefaultPos;
				}
            }
            rt.anchoredPosition = pos;
        }

        private TCardNo[] CardsToNos(ICardObject[] cards) {
            return Array.ConvertAll(cards, c => (TCardNo)c.Value);
        }

        /// <summary>
        /// Keeps y and z of the card with the largest local z and replaces x with the mean world x
        /// of the selected cards, which centers the button over the selection.
        /// </summary>
        private Vector3 TopPosition(List<ICardObject> cards)
        {
            var temp = cards[0];
            float totalX = 0;
            int selCnt = 0;
            foreach (var c in cards)
            {
                if (temp.transform.localPosition.z < c.transform.localPosition.z)
                    temp = c;
				if(c.isSelected)
                {
                    totalX += c.transform.position.x;
                    selCnt++;
				}
            }
            return temp.transform.position.WithNewX(totalX / selCnt); 
        }

        private void SelectOnDraging(RaycastHit hit)
        {
            if (model.banInteract)
                return;
            if (!hit.collider)
                return;
            var card = hit.collider.transform.GetComponentInParent<ICardObject>();
            // Repeated hits on the same card are ignored, so a card is not toggled again on every
            // frame the line stays over it.
            if (card != null && draggingCard != card)
            {
                draggingCard = card;
                OnCardClick(card);
            }
        }

        private void StopDrag()
        {
            draggingCard = null;
        }
    }
}
