using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Extensions.RecyclerView
{
    /// <summary>
    /// A list that keeps views only for the rows in sight: the adapter says how many rows there
    /// are and binds a row to a view holder; rows scrolled out give their holders back to a scrap
    /// pile, from which rows scrolled in take them again.
    /// </summary>
    public static class RecyclerView<TViewHolder, TView>
        where TViewHolder : RecyclerView<TViewHolder, TView>.ViewHolder
        where TView : Component
    {
        /// <summary>
        /// Holds one item view; the adapter binds it to a row.
        /// </summary>
        public abstract class ViewHolder
        {
            public TView ItemView { get; }

            /// <summary>
            /// The row the holder shows, -1 while it lies in the scrap pile.
            /// </summary>
            public int Position { get; internal set; } = -1;

            protected ViewHolder(TView itemView)
            {
                ItemView = itemView;
            }

            protected abstract void Show(TView itemView);

            protected abstract void Hide(TView itemView);

            protected abstract void Destroy();

            internal void ShowView() => Show(ItemView);

            internal void HideView() => Hide(ItemView);

            internal void DestroyView() => Destroy();
        }

        public abstract class Adapter : MonoBehaviour
        {
            private ILayoutHolder _layout;
            private Adapter _adapter;
            private readonly List<TViewHolder> _attached = new List<TViewHolder>();
            private readonly Stack<TViewHolder> _scrap = new Stack<TViewHolder>();

            public abstract TView OnCreateViewHolder();

            public abstract void OnBindViewHolder(TViewHolder holder, int i);

            /// <summary>
            /// Every row, in sight or not.
            /// </summary>
            public abstract int GetItemCount();

            /// <summary>
            /// How many rows are in sight at once.
            /// </summary>
            public abstract int GetViewPortSize();

            /// <summary>
            /// Drops the rows shown before and shows the rows in sight through layout.
            /// </summary>
            protected void Init(ILayoutHolder layout, Adapter adapter)
            {
                Clear();
                _layout = layout;
                _adapter = adapter;
                UpdateScrap();
            }

            /// <summary>
            /// Destroys every view, attached or in the scrap pile.
            /// </summary>
            protected void Clear()
            {
                foreach (var holder in _attached) holder.DestroyView();
                foreach (var holder in _scrap) holder.DestroyView();
                _attached.Clear();
                _scrap.Clear();
                _layout?.ClearChildren();
            }

            /// <summary>
            /// The view of the row if that row is in sight, else null.
            /// </summary>
            protected TView TryGetAttachedViewHolderForPosition(int position)
            {
                var holder = _attached.Find(h => h.Position == position);
                return holder?.ItemView;
            }

            /// <summary>
            /// Gives the holders of rows out of sight back to the scrap pile and binds the rows in
            /// sight that have none.
            /// </summary>
            protected void UpdateScrap()
            {
                if (_layout == null) return;
                int count = _adapter.GetItemCount();
                int first = Mathf.Max(0, _layout.GetFirstVisibleChildIndex());
                // One row more than the view port: a row can be partly in sight at each end.
                int last = Mathf.Min(count - 1, first + _adapter.GetViewPortSize());

                for (int i = _attached.Count - 1; i >= 0; i--)
                {
                    var holder = _attached[i];
                    if (holder.Position < first || holder.Position > last)
                    {
                        _attached.RemoveAt(i);
                        holder.Position = -1;
                        holder.HideView();
                        _scrap.Push(holder);
                    }
                }

                for (int position = first; position <= last; position++)
                {
                    if (_attached.Exists(h => h.Position == position)) continue;
                    var holder = _scrap.Count > 0 ? _scrap.Pop() : CreateHolder(false);
                    holder.Position = position;
                    _layout.PositionChild((RectTransform)holder.ItemView.transform, position);
                    _adapter.OnBindViewHolder(holder, position);
                    holder.ShowView();
                    _attached.Add(holder);
                }
            }

            private TViewHolder CreateHolder(bool up)
            {
                var view = _adapter.OnCreateViewHolder();
                _layout.AddChild((RectTransform)view.transform, up);
                return (TViewHolder)Activator.CreateInstance(typeof(TViewHolder), new object[] { view });
            }

            private int FirstVisible => _layout == null ? 0 : Mathf.Max(0, _layout.GetFirstVisibleChildIndex());

            public bool CanMovePrev()
            {
                return FirstVisible > 0;
            }

            public bool CanMoveNext()
            {
                return _adapter != null && FirstVisible + _adapter.GetViewPortSize() < _adapter.GetItemCount();
            }

            /// <summary>
            /// Scrolls back one view port of rows, to the first row at most.
            /// </summary>
            public void ScrollToPrevPage()
            {
                if (_layout == null) return;
                _layout.SmoothScrollTo(Mathf.Max(0, FirstVisible - _adapter.GetViewPortSize()));
            }

            /// <summary>
            /// Scrolls on one view port of rows, so that the last page ends at the last row.
            /// </summary>
            public void ScrollToNextPage()
            {
                if (_layout == null) return;
                int size = _adapter.GetViewPortSize();
                _layout.SmoothScrollTo(Mathf.Max(0, Mathf.Min(_adapter.GetItemCount() - size, FirstVisible + size)));
            }
        }
    }
}
