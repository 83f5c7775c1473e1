/*
 * Shows a data set as fixed pages of a grid, moved one page at a time by previous/next buttons or
 * a horizontal drag. UpdateModel supplies the data count and callbacks, and ChangeLayout derives
 * the row count. ConfigLayout sizes the pooled items to whole pages. Refresh clamps the offset,
 * syncs the optional ScrollRect, toggles the buttons and reports each item's visibility. In
 * horizontal mode viewIdxToDataIdx remaps column-ordered view indices to row-ordered data indices,
 * and topRowIdx lets a layout change keep the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using Components;
using Components.Attributes;
using System;
using GameBase;
using Common.UI;

namespace Components.UI
{
    /// <summary>
    /// 滑动物件
    /// </summary>
    public class ScrollGrid : MonoBehaviour
    {
        #region Model

        [Serializable]
        public class Model
        {
            /// <summary>
            /// When true, UpdateModel keeps topRowIdx instead of going back to the first page.
            /// </summary>
            public bool isUsePreOffset = false;       // 保持滑块的信息
            public int dataCount = 0;                 // 格子数据的数量
            /// <summary>
            /// Called per pooled item with its data index when the pool is rebuilt; on a partly
            /// filled last page the index can reach past dataCount.
            /// </summary>
            public Action<Transform, int> OnUpdateItem;        // 更新
            /// <summary>
            /// Called on every Refresh with each item, its data index and whether it lies in the
            /// current page.
            /// </summary>
            public Action<Transform, int, bool> OnItemVisible; //显示
        }

        #endregion

        #region Input

        [AllowNone] [SerializeField] private UnityEngine.UI.ScrollRect scrollRect;         // 滚动组件.可以为空, 如果有则同步头位置
        [SerializeField] private UnityEngine.UI.GridLayoutGroup gridLayout;                // 格子布局
        [SerializeField] private UIDragCapture dragHandler;      // 拖动回调器
        [SerializeField] private FlagView vLastBtn;            // 上一页按钮
        [SerializeField] private FlagView vNextBtn;            // 下一页按钮
        [SerializeField] private UnityEngine.Transform itemPrefab;         // 原子物件

        [AllowNone, SerializeField] private RectTransform bgImgRect;      // 背景底图

        #endregion

        #region IN EDIT GUI

#pragma warning disable

        [SerializeField] private bool isFitBtnY = true;      // 是否贴合按钮位置

        [SerializeField] private bool isMoveHorizontal = true;      // 是否为水平滚动
        [SerializeField] private bool isRowFitContent = true;      // 是否不足以排满, 会对物件数及余的行进行最小调整

        [SerializeField] private int maxRowCount = 3;         // 最大行数
        [SerializeField] private int colCount = 5;         // 最大列数
        [SerializeField] private float rowHeight = 133;       // 行高
        [SerializeField] private float dragThreshold = 50;        // 切页拖动阈值
        #endregion

#pragma warning restore

        #region members

        /// <summary>
        /// Rows actually used, at most maxRowCount; ChangeLayout may lower it for small data sets.
        /// </summary>
        int rowCount = 0;       // 社保了行数
        int totalPageCount = 0; // 总页数
        /// <summary>
        /// Scroll position in columns when horizontal or rows when vertical, kept between 0 and
        /// TotalOffsetCellsCount.
        /// </summary>
        int offsetInCell = 0;   // 列位于格子中的下标
        int dataCount = 0;      // 格子数据量
        /// <summary>
        /// Holds page index times rowCount so ConfigLayout can rebuild offsetInCell after the
        /// layout changes.
        /// </summary>
        int topRowIdx = 0;      // 头行下表

        Action<Transform, int> OnUpdateItem;
        Action<Transform, int, bool> OnItemVisible;

        ListView<Transform> itemList = new ListView<Transform>();

        #endregion

        #region Model Update

        public void UpdateModel(Model model)
        {
            dataCount = model.dataCount;
            OnUpdateItem = model.OnUpdateItem;
            OnItemVisible = model.OnItemVisible;

            if (!model.isUsePreOffset) topRowIdx = 0;
            ChangeLayout(maxRowCount, colCount);
        }

        public void ChangeLayout(int maxRowCount, int colCount)
        {
            this.maxRowCount = maxRowCount; // 限制最大行数
            this.rowCount = maxRowCount;    // 后续会做调整
            this.colCount = colCount;

            // Example: maxRowCount 3, colCount 5 and 7 items is not full (7 < 15), so rowCount is
            // 7 / 5 = 1, plus 1 for the remainder, giving 2. Zero items still get one row.
            var isNotFull = dataCount < maxRowCount * colCount;
            if (isRowFitContent && isNotFull)
            {
                rowCount = dataCount / colCount;
                if (dataCount % colCount > 0) rowCount++;

                if (rowCount == 0) rowCount = 1;  // 至少为1行
            }

            // ConfigLayout must run first, since Refresh clamps against the page count it
            // computes.
            ConfigLayout();
            Refresh();
        }

        #endregion

        public bool LockScroll { get; set; }

        public int GetMaxRowCount()
        {
            return maxRowCount;
        }

        public int GetColCount()
        {
            return colCount;
        }

        /// <summary>
        /// 得到总页数
        /// </summary>
        /// <param name="dataCount"></param>
        /// <param name="pageCellsCount"></param>
        /// <returns></returns>
        private int GetTotalPage(int dataCount, int pageCellsCount)
        {
            // No data still counts as one page; otherwise the division rounds up, so 16 cells at
            // 15 per page give 2.
            if (dataCount == 0) return 1;
            var res = (dataCount / pageCellsCount);
            if ((dataCount % pageCellsCount) > 0) res++;

            return res;
        }

        /// <summary>
        /// 计算列偏移位置
        /// </summary>
        /// <returns></returns>
        private int GetOffsetInCellByTopRowIdx()
        {
            // Top row to page index to offset: topRowIdx 4 with rowCount 2 is page 2, giving
            // offset 10 for 5 columns.
            return (topRowIdx / rowCount) * colCount;
        }

        /// <summary>
        /// 计算行偏移位置
        /// </summary>
        /// <returns></returns>
        private int GetTopRowIdxByOffsetInCell()
        {
            // Rounds down to a page start: offset 12 with 5 columns is page 2, so topRowIdx
            // becomes 2 * rowCount.
            return (offsetInCell / colCount) * rowCount;
        }

        // Item Flow

        /// <summary>
        /// 重置布局
        /// </summary>
        private void ConfigLayout()
        {
            totalPageCount = GetTotalPage(dataCount, PageCellsCount);
            offsetInCell = GetOffsetInCellByTopRowIdx();

            if (scrollRect)
            {
                scrollRect.horizontal = isMoveHorizontal;
            }
            if (scrollRect)
            {
                scrollRect.vertical = !isMoveHorizontal;
            }

            if (isMoveHorizontal)
            {
                gridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                gridLayout.constraintCount = rowCount;
            }
            else
            {
                gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                gridLayout.constraintCount = colCount;
            }

            // The pool always holds whole pages, so empty cells of the last page get items too;
            // pooled items beyond that count are deactivated.
            itemList.Update(UpdateItem, totalPageCount * PageCellsCount, CreateItem);
            if (bgImgRect)
            {
                bgImgRect.sizeDelta = bgImgRect.sizeDelta.WithNewY(rowCount * rowHeight); // 底图需要跟随一起变化
            }

            // 求按钮移动y位置 
            float btnPositonY = -((rowCount / 2.0f) * rowHeight);
            // Centers the buttons on the rows, e.g. 3 rows of 133 put them at -199.5.
            if (isFitBtnY)
            {
                vLastBtn.rectTransform.anchoredPosition = vLastBtn.rectTransform.anchoredPosition.WithNewY(btnPositonY);
                vNextBtn.rectTransform.anchoredPosition = vNextBtn.rectTransform.anchoredPosition.WithNewY(btnPositonY);
            }
        }

        // Event Flows

        private void Awake()
        {
            // The prefab is a hidden template that CreateItem clones under the same parent.
            itemPrefab.gameObject.SetActive(false);
            dragHandler.DragEvent.AddListener(OnDrag);

            // Disabled so it cannot be scrolled freely; its position is set only through
            // ScrollPage.
            if (scrollRect) scrollRect.enabled = false;
            vLastBtn.SetSingleListener(() => Offset(-PageOffsetCellsCount));
            vNextBtn.SetSingleListener(() => Offset(PageOffsetCellsCount));
        }

        int PageCellsCount { get { return rowCount * colCount; } }                         // 一页的cell总数
        int PageOffsetCellsCount { get { return isMoveHorizontal ? colCount : rowCount; } }   // 偏移cell计入
        /// <summary>
        /// The largest allowed offset; 3 pages of 5 columns in horizontal mode give 10.
        /// </summary>
        int TotalOffsetCellsCount { get { return (totalPageCount - 1) * PageOffsetCellsCount; } } // 总偏移cell数

        // 拖动
        public void OnDrag(DragEventArgs eventArgs)
        {
            // Blocks only drag paging; the page buttons still move the grid.
            if (LockScroll) return;

            if (eventArgs.Type == DragType.Begin) // 重置拖动信息
            {
                isDetectDrag = true;
                startPos = eventArgs.EventData.position;
            }

            if (eventArgs.Type == DragType.Draging)
            {
                var offset = eventArgs.EventData.position - startPos;
                // Only horizontal movement is checked, in both modes: past the threshold, a drag
                // left turns to the next page and a drag right to the previous one. At most one
                // page turns per drag.
                if (isDetectDrag && Mathf.Abs(offset.x) > this.dragThreshold)  // 拖动跳页
                {
                    isDetectDrag = false; // 只能滚动一次
                    if (offset.x < 0) { Offset(PageOffsetCellsCount); }
                    else if (offset.x > 0) { Offset(-PageOffsetCellsCount); }
                }
            }
        }

        bool isDetectDrag = false; // 是否检测拖动
        UnityEngine.Vector2 startPos;

        private void Offset(int offsetNum)
        {
            // May leave the valid range; Refresh clamps it before use.
            offsetInCell += offsetNum;
            Refresh();
        }

        private Transform CreateItem()
        {
            return UnityEngine.Object.Instantiate(itemPrefab, itemPrefab.parent, false);
        }

        /// <summary>
        /// 内部调用update item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="viewIdx"></param>
        private void UpdateItem(Transform item, int viewIdx)
        {
            item.gameObject.SetActive(true);

            var dataIdx = viewIdxToDataIdx(viewIdx);
            // e.g. view 3 mapped to data 1 is named the prefab's name plus _3-1.
            item.gameObject.name = itemPrefab.name + "_" + viewIdx + "-" + dataIdx;
            OnUpdateItem?.Invoke(item, dataIdx);
        }

        private void Refresh()
        {
            ClampOffsetInCell();
            var percent = 0f;
            // Offset becomes a 0 to 1 fraction: offset 5 of 10 gives 0.5, and a single page stays
            // 0.
            if (TotalOffsetCellsCount > 0) percent = (offsetInCell / Mathf.Max(1f, TotalOffsetCellsCount));

            if (scrollRect) ScrollPage(percent);                   // 滚动组件, 同步滚动

            // Stored so a later ChangeLayout, or UpdateModel with isUsePreOffset, comes back to
            // this page.
            topRowIdx = GetTopRowIdxByOffsetInCell();

            // Previous shows past offset 0; next shows while the offset is below the maximum.
            vLastBtn.Show(offsetInCell - 1 >= 0);               // 显示上下按钮
            vNextBtn.Show(offsetInCell + 1 <= TotalOffsetCellsCount, -1f);

            itemList.list.ForEach((trans, viewIdx) =>
            {
                var dataIdx = viewIdxToDataIdx(viewIdx);
                OnItemVisible?.Invoke(trans, dataIdx, IsVisible(viewIdx));
            });
        }

        /// <summary>
        /// 当显示第1个cell的时候 物件下标映射为
        /// 水平 0 -> 15, 1 -> 16, 2 -> 17, 3 -> 18, 4 -> 19 ... 45 -> 60 ... 59 -> 74
        /// 垂直 0 -> 15, 1 -> 16 ...                                         59 -> 74
        /// </summary>
        /// <param name="viewIdx"></param>
        /// <returns></returns>
        private int viewIdxToDataIdx(int viewIdx)
        {
            if (isMoveHorizontal)
            {
                var pageIdx = viewIdx / PageCellsCount;         // 页下标
                var cellIdx = viewIdx % PageCellsCount;         // 页内cell下标

                var rowIdx = cellIdx % rowCount;                // 当前行下标
                var colIdx = cellIdx / rowCount;                // 当前列下标
                // Example with rowCount 3 and colCount 5: view 16 is page 1, cell 1, row 1, column
                // 0, so data index 15 + 5 + 0 = 20.
                return pageIdx * PageCellsCount + rowIdx * colCount + colIdx; // 根据行列下标映射回原有下标
            }
            else return viewIdx;
        }

        ///<param name="percent">0~1</param>
        private void ScrollPage(float percent)
        {
            // Vertical normalized position is 1 at the top, so it is inverted to put offset 0 at
            // the top.
            if (isMoveHorizontal) scrollRect.normalizedPosition = scrollRect.normalizedPosition.WithNewX(percent);
            else scrollRect.normalizedPosition = scrollRect.normalizedPosition.WithNewY(1f - percent);
        }

        private bool IsVisible(int viewIdx)
        {
            // Horizontally, visible means within colCount columns starting at offsetInCell, each column holding
            // rowCount items. Vertically, rowCount rows starting at offsetInCell, each holding colCount items.
            if (!isMoveHorizontal) return viewIdx >= offsetInCell * colCount && viewIdx < (offsetInCell + rowCount) * colCount;
            // Example: offsetInCell 5, rowCount 3, colCount 5 make view indices 15 to 29 visible.
            return viewIdx >= offsetInCell * rowCount && viewIdx < (offsetInCell + colCount) * rowCount;
        }

        private void ClampOffsetInCell()
        {
            var min = 0;
            var max = TotalOffsetCellsCount;
            if (offsetInCell < min) offsetInCell = min;
            if (offsetInCell > max) offsetInCell = max;
        }
    }
}
