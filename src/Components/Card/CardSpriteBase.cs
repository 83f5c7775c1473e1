using System;
using ChinesePokerAI;
using Components.UI;
using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// A card shown as a sprite in a CardListSprite. Value is the card number; setting it redraws
    /// the face through ResetCardNo. Taps and drags come in through the DragComponent and are passed
    /// on only while IsCanOperation is set.
    /// </summary>
    public class CardSpriteBase : MonoBehaviour
    {
        [SerializeField]
        protected int m_CardNo;

        private CardSpriteDrag m_DragComponent;

        public event EventHandler Tap;
        public event EventHandler<DragEventArgs> Drag;

        public bool IsCanOperation { get; set; } = true;

        public int Value
        {
            get { return m_CardNo; }
            set
            {
                m_CardNo = value;
                // Setting Value always redraws the face, even when the number is unchanged.
                ResetCardNo();
            }
        }

        /// <summary>
        /// Poker cards read the point from the card number table; other card kinds override this.
        /// </summary>
        public virtual int Point
        {
            get { return (int)CardsCommon.cardNoToUCardNo[Value]; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? GetComponent<RectTransform>(); }
        }

        public CardSpriteDrag DragComponent
        {
            get
            {
                if (m_DragComponent == null)
                {
                    m_DragComponent = GetComponent<CardSpriteDrag>();
                    if (m_DragComponent == null)
                        m_DragComponent = gameObject.AddComponent<CardSpriteDrag>();
                }
                return m_DragComponent;
            }
        }

        /// <summary>
        /// Redraws the card after its number changed; the base card has no face of its own.
        /// </summary>
        protected virtual void ResetCardNo()
        {
        }

        /// <summary>
        /// Tints every renderer of the card, e.g. grey for a locked column and white to restore it.
        /// </summary>
        public void SetColor(Color color)
        {
            foreach (var r in GetComponentsInChildren<Renderer>())
            {
                if (r.material != null)
                    r.material.color = color;
            }
        }

        internal void OnTap()
        {
            if (!IsCanOperation)
                return;
            if (Tap != null)
                Tap(this, EventArgs.Empty);
        }

        internal void OnDrag(DragEventArgs e)
        {
            if (!IsCanOperation)
                return;
            if (Drag != null)
                Drag(this, e);
        }
    }
}
