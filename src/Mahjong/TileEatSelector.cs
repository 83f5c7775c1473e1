/*
 * Shows candidate tile combinations for a claim on the last discarded tile as floating groups
 * above the related tiles, and reports the player's pick. Show builds one display code array per
 * plan, adding the discarded tile to each. TileGroupViewManager then lays the arrays out, and each
 * group's click maps that plan's own codes back to real tiles, which are passed to OnSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// 麻将牌的pick ui
    /// </summary>
    public class TileEatSelector : MonoBehaviour
    {
        [SerializeField] private TileGroupViewManager tileGroupViewManager;
        [SerializeField] private float offsetY = 0.1f;

        public Action<IEnumerable<Tile>> OnSelected;

        /// <summary>
        /// Reused between calls and cleared each time; unlike planCodes, it includes the discarded
        /// tile.
        /// </summary>
        private List<int[]> showCodes;

        public void Show(List<int[]> planCodes, List<Tile> relatedTiles)
        {
            if (showCodes == null)
            {
                showCodes = new List<int[]>();
            }

            showCodes.Clear();

            // 清空
            tileGroupViewManager.Clear();

            // 因为吃碰杠操作作用于弃牌区顶部的那张牌，所以showCodes永远包含弃牌区顶部牌数值
            var lastDiscardedTile = TileManager.Instance.LastDiscardedTile;
            // When there is no discarded tile, code 1 is used in its place.
            var lastDiscardedCode = lastDiscardedTile != null ? lastDiscardedTile.Code : 1;

            foreach (var planCode in planCodes)
            {
                // Append builds a new sequence, so planCodes keeps only each plan's own codes,
                // which the click handler relies on. Groups are sorted high to low: plan {13, 14}
                // with discard 12 shows as {14, 13, 12}.
                showCodes.Add(planCode.Append(lastDiscardedCode).OrderByDescending(x => x).ToArray());
            }

            // 创建
            gameObject.SetActive(true);
            tileGroupViewManager.Create(showCodes);
            // relatedTiles must be non-empty: the first tile supplies the rotation, and the count
            // divides the position sum.
            tileGroupViewManager.transform.rotation = relatedTiles[0].transform.rotation;
            tileGroupViewManager.transform.position = CenterOfTransforms(relatedTiles.Select(x => x.transform));
            // The lift is applied along the manager's own up axis after rotation, so it follows
            // the tiles' orientation.
            tileGroupViewManager.transform.Translate(new Vector3(0, offsetY, 0), Space.Self);

            // 设置交互
            var tileGroupViews = tileGroupViewManager.TileGroupViews;
            for (int i = 0; i < tileGroupViews.Length; i++)
            {
                var tileGroupView = tileGroupViews[i];

                // 设置该浮层的fx
                foreach (var tile in tileGroupView.tiles)
                {
                    tile.ToggleWinReadyFx(true);
                }

                // Copies the loop variable so each handler keeps its own plan index.
                var index = i;
                tileGroupView.RegisterClick(() =>
                {
                    // The callback uses the original plan codes, without the discarded tile. Each
                    // code maps to the first related tile with that code, or null if none matches.
                    // Repeated codes map to distinct tiles.
                    var codes = planCodes[index];
                    // A fresh set for each click, so every click matches from scratch.
                    var usedTiles = new HashSet<Tile>();

                    // 吃碰杠相关的功能，需要剔除弃牌区顶部的牌，因为吃碰杠操作作用于弃牌区顶部的那张牌
                    var tiles = codes.Select(code => relatedTiles.FirstOrDefault(tile => tile.Code == code && usedTiles.Add(tile))).ToList();
                    OnSelected?.Invoke(tiles);
                });
            }
        }

        private Vector3 CenterOfTransforms(IEnumerable<Transform> transforms)
        {
            var xyz = new Vector3();
            foreach (var tf in transforms)
            {
                xyz += tf.position;
            }

            return xyz / transforms.Count();
        }
    }
}
