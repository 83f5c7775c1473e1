/*
 * Adapter for a recycling list of user cells. Create stores the data, builds a selection strategy
 * from SelectionMethod, and initialises the base RecyclerView with a layout holder for showCount
 * visible cells out of data.Count. OnBindViewHolder fills a pooled cell for index i and wires its
 * click to toggle selection; afterwards only cells whose state changed are refreshed, and
 * SelectionChanged fires. Selection state lives in the IToggle, keyed by data index, not in the
 * cells. Destroy drops the data and selections and clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.User;
using UI.Extensions.RecyclerView;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Runtime.Script.Ext;
using Nornerio.Bamboo;

namespace Components.UI.PlayerList
{
    public class PlayerListView : RecyclerView<PlayerListView.Holder, PlayerListItemView>.Adapter
    {
        [SerializeField]
        private HorizontalOrVerticalLayoutHolder.LayoutParams layoutParams;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private RectTransform parentRect;

        [SerializeField]
        private PlayerListItemView listItemViewPrefab;

        private IList<IUserInfoAdapter> data;

        private IToggle<int> selections;

        private int viewPortSize;

        public Action SelectionChanged { get; set; }
        public Action ScrollPositionChanged { get; set; }

        public override PlayerListItemView OnCreateViewHolder()
        {
            return Instantiate(listItemViewPrefab);
        }

        public override void OnBindViewHolder(Holder holder, int i)
        {
            // 将数据传入并更够刷新每一个Item
            holder.ItemView.UpdateView(data[i]);
            // Selection is looked up by index, so a recycled cell shows the state of the row it
            // now binds, not of its previous row.
            holder.ItemView.SetIsSelected(selections.IsSelected(i));

            // The listener is set again on each bind and captures i, so a click acts on the row
            // the cell currently shows.
            holder.ItemView.SetOnClickListener(() =>
            {
                // Toggle returns the indexes whose state changed, and ToArray materialises them.
                // For example, in single mode with row 2 selected, clicking row 5 returns [2,5]:
                // row 2 turns off and row 5 turns on.
                var invalidIndexes = ToggleSelection(i).ToArray();
                invalidIndexes.ForEach(index =>
                {
                    // Rows without an attached holder are skipped; they pick up their state at
                    // their next bind.
                    var attachedViewHolder = TryGetAttachedViewHolderForPosition(index);
                    attachedViewHolder?.SetIsSelected(selections.IsSelected(index));
                });

                OnSelectionChanged();
            });
        }

        // 返回包括当前视口内不可见的item在内的总可见数量
        public override int GetItemCount()
        {
            // Zero before Create and after Destroy.
            return data?.Count ?? 0;
        }

        public override int GetViewPortSize()
        {
            return viewPortSize;
        }

        // 创建列表
        public void Create(IList<IUserInfoAdapter> data, int showCount, Vector2 elementSize, bool enableScroll, SelectionMethod selectionMethod)
        {
            this.data = data;

            // -1 is the single-mode marker for "nothing selected", since it is never a valid row
            // index.
            selections = BuildToggle(selectionMethod, -1);

            viewPortSize = showCount;

            // 在滑动列表的过程中 按需更新item内容
            scrollRect.onValueChanged.SetListener(_ => OnScrollPositionChanged());
            scrollRect.enabled = enableScroll;

            // Runs after data and selections are set because binding reads both of them.
            base.Init(new HorizontalOrVerticalLayoutHolder(layoutParams, scrollRect, parentRect, elementSize, showCount, data.Count), this);
        }

        public void Destroy()
        {
            // 去掉对数据的引用，使得Adapter不再工作
            data = null;
            // With selections null, GetAllSelections returns an empty sequence and ClearSelection
            // does nothing.
            selections = null;
            scrollRect.onValueChanged.RemoveAllListeners();
            Clear();
        }

        private IToggle<T> BuildToggle<T>(SelectionMethod selectionMethod, T invalid) where T : IEquatable<T>
        {
            // Any method other than Single or Multiple yields EmptyToggle, which makes rows
            // unselectable.
            if (selectionMethod == SelectionMethod.Single) return new SingleToggle<T>(invalid);
            if (selectionMethod == SelectionMethod.Multiple) return new MultiToggle<T>();
            return new EmptyToggle<T>();
        }

        private IEnumerable<int> ToggleSelection(int index)
        {
            return selections.Toggle(index);
        }

        public IEnumerable<IUserInfoAdapter> GetAllSelections()
        {
            // Select is lazy, so data is read only when the result is enumerated.
            if (selections != null)
                return selections.Selections().Select(i => data[i]);
            return Enumerable.Empty<IUserInfoAdapter>();
        }

        public void ClearSelection()
        {
            if (selections == null) return;
            // ToArray copies the indexes first because Toggle changes the collection that
            // Selections returns (in multi mode it is the live list). This does not raise
            // SelectionChanged.
            selections.Selections().ToArray().ForEach(i =>
            {
                selections.Toggle(i);
                var attachedViewHolder = TryGetAttachedViewHolderForPosition(i);
                attachedViewHolder?.SetIsSelected(false);
            });
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke();
        }

        private void OnScrollPositionChanged()
        {
            // The base-class update runs before ScrollPositionChanged listeners are notified.
            UpdateScrap();

            ScrollPositionChanged?.Invoke();
        }

        // 在模型中作为`ListItem`的View
        public class Holder : RecyclerView<Holder, PlayerListItemView>.ViewHolder
        {
            public Holder(PlayerListItemView listItemViewView) : base(listItemViewView)
            {
            }

            protected override void Show(PlayerListItemView listItemViewView)
            {
                listItemViewView.Show();
            }

            protected override void Hide(PlayerListItemView listItemViewView)
            {
                listItemViewView.Hide();
            }

            protected override void Destroy()
            {
                ItemView.Destroy();
            }
        }

        /// <summary>
        /// Toggle returns the items whose selected state changed, so callers can refresh only
        /// those.
        /// </summary>
        private interface IToggle<T>
        {
            IEnumerable<T> Toggle(T item);
            bool IsSelected(T item);
            IEnumerable<T> Selections();
        }

        private class EmptyToggle<T> : IToggle<T>
        {
            public IEnumerable<T> Toggle(T item)
            {
                // Nothing is ever selected, so no state ever changes.
                return Enumerable.Empty<T>();
            }

            public bool IsSelected(T item)
            {
                return false;
            }

            public IEnumerable<T> Selections()
            {
                return Enumerable.Empty<T>();
            }
        }

        private class SingleToggle<T> : IToggle<T> where T : IEquatable<T>
        {
            /// <summary>
            /// Equals _invalid whenever nothing is selected.
            /// </summary>
            private T _selected;
            private readonly T _invalid;

            public SingleToggle(T invalid)
            {
                _invalid = invalid;
                _selected = invalid;
            }

            public bool IsSelected(T item)
            {
                return item.Equals(_selected);
            }

            public IEnumerable<T> Toggle(T item)
            {
                // At most two changes occur: the old item is deselected and the new one selected.
                var ret = new List<T>(2);
                if (!_selected.Equals(_invalid))
                    ret.Add(_selected);

                // Toggling the selected item deselects it and returns only that item. For example,
                // with 3 selected, toggling 3 returns [3] and sets _selected to -1.
                if (_selected.Equals(item))
                {
                    _selected = _invalid;
                }
                else
                {
                    _selected = item;
                    ret.Add(_selected);
                }

                return ret;
            }

            public IEnumerable<T> Selections()
            {
                if (_selected.Equals(_invalid))
                    return Array.Empty<T>();
                return new[] { _selected };
            }
        }

        private class MultiToggle<T> : IToggle<T>
        {
            /// <summary>
            /// The linked list keeps insertion order, so Selections reports items in the order they
            /// were picked. Contains and Remove scan the list linearly.
            /// </summary>
            private readonly LinkedList<T> _selections = new LinkedList<T>();

            public IEnumerable<T> Toggle(T item)
            {
                if (_selections.Contains(item))
                    _selections.Remove(item);
                else
                    _selections.AddLast(item);

                // In multi mode only the toggled item changes.
                return new[] { item };
            }

            public bool IsSelected(T item)
            {
                return _selections.Contains(item);
            }

            public IEnumerable<T> Selections()
            {
                // Returns the live list rather than a copy, so callers that toggle while iterating
                // must copy it first.
                return _selections;
            }
        }
    }
}
