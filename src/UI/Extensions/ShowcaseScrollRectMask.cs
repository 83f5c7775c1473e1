/*
 * Hides the item models of showcase rows that scroll out of a band around the viewport.
 * UpdateChildrenInfo replaces the scroll listener and the views, then applies the last scroll
 * fraction. The listener stores that fraction as 1 minus the vertical normalized position, so 0
 * means the top.
 */
using Prop.SeedShowcase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions
{
    /// <summary>
    /// ScrollRect中子元素遮罩控制
    /// 用于页签加载性能优化
    /// </summary>
    public class ShowcaseScrollRectMask : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scrollRect;
        private IReadOnlyList<ShowcaseSingleView> _childrenViews;
        [SerializeField]
        private float topDelta;
        [SerializeField]
        private float bottomDelta;
        [SerializeField]
        private int columnItemCount;
        [SerializeField]
        private int showRowCount;
        private float _cacheScrollValue = 0f;

        public void UpdateChildrenInfo(IReadOnlyList<ShowcaseSingleView> views)
        {
            scrollRect.onValueChanged.RemoveAllListeners();
            scrollRect.onValueChanged.AddListener(v =>
            {
                _cacheScrollValue = 1f - v.y;
                UpdateChildrenVisible(_cacheScrollValue);
            });
            _childrenViews = views;
            UpdateChildrenVisible(_cacheScrollValue);
        }

        /// <param name="scrollPercent">0-1</param>
        private void UpdateChildrenVisible(float scrollPercent)
        {
            int rowCount = _childrenViews.Count / columnItemCount;
            rowCount += _childrenViews.Count % columnItemCount > 0 ? 1 : 0;
            // rowPos is the first visible row as a fraction; with 10 rows, 4 shown and a scroll of
            // 0.5, it is 3.
            var rowPos = scrollPercent * (rowCount - showRowCount);

            for (int i = 0; i < rowCount; i++)
            {
                // delta is a row's offset from that position, and a row stays visible only
                // strictly between topDelta and bottomDelta; row 5 at rowPos 3 has delta 2.
                float delta = -rowPos + i;
                bool visible = topDelta < delta && delta < bottomDelta;
                for (int j = 0; j < columnItemCount; j++)
                {
                    if (columnItemCount * i + j >= _childrenViews.Count)
                    {
                        break;
                    }
                    _childrenViews[columnItemCount * i + j].SetRootItemVisible(visible);
                }

            }
        }
    }
}
