/*
 * Places a UI element into cells of the ResponsiveGrid on its direct parent. Changes to Range or
 * Margin go through SetProperty, which stores the value and requests a grid layout; afterLayout
 * fires only after that. Outside play mode, or when forced, the grid lays out at once; in play
 * mode the card is queued through ResponsiveGrid.AddToLayoutRequest. ExecuteInEditMode lets
 * OnEnable request layout in the editor too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace Components.Layout.Responsive
{
    /// <summary>
    /// A card can fit into a grid.
    /// </summary>
    /// 
    [ExecuteInEditMode]
    [AddComponentMenu("4A Layout/Grid Card")]
    public class GridCard : UIBehaviour
    {

        [SerializeField]
        private CellRange _range = new CellRange(0, 0, 1, 1);
        [SerializeField]
        private RectOffset _margin = new RectOffset();

        /// <summary>
        /// The cell range within parent layout group. This value might exceed the bounding boundary, given a wrong range.
        /// </summary>
        public CellRange Range
        {
            get { return _range; }
            set
            {
                if (SetProperty(ref _range, value, "Range"))
                    AfterRangeChanged();
            }
        }

        /// <summary>
        /// Margin for Card.
        /// </summary>
        public RectOffset Margin
        {
            get
            {
                return _margin;
            }
            set
            {
                if (SetProperty(ref _margin, value, "Margin"))
                    AfterRangeChanged();
            }
        }

        /// <summary>
        /// Records which properties have been set at least once. The first set of each property
        /// always counts as a change, even when the new value equals the current one.
        /// </summary>
        private readonly Dictionary<string, bool> _propUpdateRecords = new Dictionary<string, bool>();

        /// <summary>
        /// Set property and check the before and after value.
        /// </summary>
        protected bool SetProperty<T>(ref T currentValue, T newValue, string propId)
        {
            if (_propUpdateRecords.ContainsKey(propId) && _propUpdateRecords[propId])
            {

                // CellRange is a struct, so Equals compares its four fields by value.
                if ((currentValue == null && newValue == null || (currentValue != null && currentValue.Equals(newValue))))
                    return false;
            }

            _propUpdateRecords[propId] = true;
            currentValue = newValue;
            RequestLayout();
            return true;

        }

        public ResponsiveGrid ParentGrid
        {
            get
            {
                if (this.transform.parent == null)
                    return null;
                // Only the immediate parent is checked; a grid further up the hierarchy does not
                // count.
                return this.transform.parent.GetComponent<ResponsiveGrid>();
            }
        }

        public virtual void RequestLayout(bool forceLayoutParent = false)
        {
            // An inactive card, or a card without a grid parent, requests nothing.
            if (!IsActive())
                return;
            var parent = this.ParentGrid;
            if (parent == null)
                return;
            if (forceLayoutParent || !Application.isPlaying)
                parent.Layout(true);
            else
                ResponsiveGrid.AddToLayoutRequest(this.transform as RectTransform);
        }
        /// <summary>
        /// Invoked by the Range and Margin setters after a real change, not when the grid finishes
        /// laying out.
        /// </summary>
        public Action<GridCard> afterLayout;

        protected virtual void AfterRangeChanged()
        {
            if (afterLayout != null)
                afterLayout(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.RequestLayout();
        }

    }
}
