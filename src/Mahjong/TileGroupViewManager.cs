/*
 * Lays out several TileGroupView rows in a single line separated by gap, then centers the whole
 * line on this object's origin.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Mahjong
{
    public class TileGroupViewManager : MonoBehaviour
    {
        [SerializeField] private TileGroupView tileGroupViewPrefab;
        [SerializeField] private float gap;

        public TileGroupView[] TileGroupViews { get; private set; }

        public void Create(List<int[]> codes)
        {
            // Removes the previous groups first, so each Create replaces the earlier layout.
            Clear();

            TileGroupViews = new TileGroupView[codes.Count];

            var xPos = 0f;
            for (int i = 0; i < codes.Count; i++)
            {
                var tileGroupView = Instantiate(tileGroupViewPrefab, transform);
                TileGroupViews[i] = tileGroupView;

                tileGroupView.Create(codes[i]);

                // 置于xPos
                tileGroupView.transform.localPosition = new Vector3(xPos + tileGroupView.Width / 2, 0, 0);
                // Each group is placed at its center with xPos as its left edge, and the cursor
                // then moves past its width plus gap.
                xPos += tileGroupView.Width + gap;
            }

            // 复位成以原点为中心
            var totalWidth = xPos - gap;
            foreach (var group in TileGroupViews)
            {
                group.transform.localPosition -= new Vector3(totalWidth / 2, 0, 0);
            }
        }

        public void Clear()
        {
            transform.DestroyAllChildren();
        }
    }
}
