using UnityEngine;

namespace Components.Layout.Responsive
{
    /// <summary>
    /// A cell range locate in a grid.
    /// </summary>
    [System.Serializable]
    public struct CellRange
    {
        /// <summary>
        /// Left-top corner index in a grid.
        /// </summary>
        /// 

        public int startX, startY;

        /// <summary>
        /// Cell size.
        /// </summary>
        /// 

        public int width, height;

        /// <summary>
        /// Create a cell range.
        /// </summary>
        /// <param name="x">startX</param>
        /// <param name="y">startY</param>
        /// <param name="colSpan">Column span</param>
        /// <param name="rowSpan">Row span</param>
        public CellRange(int x, int y, int colSpan, int rowSpan)
        {
            startX = x;
            startY = y;
            width = colSpan;
            height = rowSpan;
        }

        /// <summary>
        /// Cell range's cell count.
        /// </summary>
        public int Area { get { return this.width * this.height; } }

        public override string ToString()
        {
            // Output "0, 0, 1, 1"
            return string.Format("{0}, {1}, {2}, {3}", startX, startY, width, height); ;
        }
    }
}
