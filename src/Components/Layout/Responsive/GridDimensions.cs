using UnityEngine;
using UnityEngine.UI;

namespace Components.Layout.Responsive
{
    /// <summary>
    /// A structure that store number of rows and columns.
    /// </summary>
    [System.Serializable]
    public struct GridDimensions
    {

        /// <summary>
        /// Number of rows.
        /// </summary>
        /// 
        public int rows;

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int columns;


        /// <summary>
        /// Area of this dimension. Equals to columns * rows;
        /// </summary>
        public int Area { get { return columns * rows; } }

        public GridDimensions(int columnCount, int rowCount)
        {
            rows = rowCount;
            columns = columnCount;
        }

        /// <summary>
        /// A marker value of -10086 in both fields for "flexible"; its Area is positive, so compare
        /// with == rather than testing Area.
        /// </summary>
        public static readonly GridDimensions flexible = new GridDimensions(-10086, -10086);

        public static bool operator ==(GridDimensions a, GridDimensions b)
        {
            return a.rows == b.rows && a.columns == b.columns;
        }
        public static bool operator !=(GridDimensions a, GridDimensions b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GridDimensions)) return false;
            var b = (GridDimensions)obj;
            return this == b;
        }

        public override int GetHashCode()
        {
            // Equal values always give equal hashes. The hash can collide once columns reach
            // 10000.
            return rows * 10000 + columns;
        }
        /// <summary>
        /// To string with "Columns × Rows" format.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("({0}×{1})", columns, rows);
        }
    }
}
