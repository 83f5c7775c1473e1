/*
 * Holds a cell rectangle whose position is its top-left corner, with y growing negative downward,
 * and converts a rectangle given in a grid's space into world space. The size is multiplied by the
 * grid's lossy scale, which does not account for rotation.
 */
using UnityEngine;

namespace Components.Layout.Responsive
{
    /// <summary>
    /// A rectangle constructed from cell's metrics.
    /// </summary>
    public struct CellRect
    {

        public float x, y, width, height;
        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        /// <summary>
        /// y is the top edge, so the centre lies half a height below it.
        /// </summary>
        public Vector2 center { get { return new Vector2(x + width * 0.5f, y - height * 0.5f); } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }

        /// <summary>
        /// Create a cell rect.
        /// </summary>
        /// <param name="position">Left-top corner position</param>
        /// <param name="size">Rect's size</param>
        public CellRect(Vector2 position, Vector2 size)
        {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }

        public CellRect LocalToWorld(Components.Layout.Responsive.ResponsiveGrid parentGrid) {
            RectTransform gridTransform = parentGrid.transform as RectTransform;

            float gridScaleX = gridTransform.lossyScale.x;
            float gridScaleY = gridTransform.lossyScale.y;

            // Positions are measured from the grid's top-left corner. Subtracting the grid's
            // centre and then adding size * (0.5 - pivot) makes them relative to the pivot, which
            // is the local origin TransformPoint expects. Example: a 200×100 grid with pivot (0,
            // 1) turns position (0, 0) into (-100, 50) and then into (0, 0).
            Vector2 v2GridCenter = new Vector2 (gridTransform.rect.width * 0.5f, -gridTransform.rect.height * 0.5f);

            //将中心点对齐成(0,0)
            Vector2 v2Offset = position - v2GridCenter;
            //再根据pivot来平移一次
            v2Offset.x += gridTransform.rect.width * (0.5f - gridTransform.pivot.x);
            v2Offset.y += gridTransform.rect.height * (0.5f - gridTransform.pivot.y);

			v2Offset = gridTransform.TransformPoint (v2Offset);

            Vector2 v2Size = new Vector2(width * gridScaleX, height * gridScaleY);

            return new CellRect(v2Offset, v2Size);
        }
    }

}
