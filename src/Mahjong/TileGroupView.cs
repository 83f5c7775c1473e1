/*
 * Instantiates a row of tiles for one code array, centered on this object's origin, and lets one
 * click handler serve all of them.
 */
using System;

using UnityEngine;

namespace Mahjong
{
    public class TileGroupView : MonoBehaviour
    {
        [SerializeField] private Tile tilePrefab;

        public int[] TileCodes { get; private set; }
        public Tile[] tiles { get; private set; }
        /// <summary>
        /// Includes this view's own x scale, which TileGroupViewManager uses for spacing; TileCodes
        /// is only set once Create has run.
        /// </summary>
        public float Width => transform.localScale.x * TileCodes.Length * tilePrefab.TileSize.x;

        public void Create(int[] codes)
        {
            TileCodes = codes;
            tiles = new Tile[codes.Length];

            var tileWidth = tilePrefab.TileSize.x;
            // Centers the row: three tiles 1 unit wide sit at -1, 0 and 1.
            var xPos = -codes.Length * tileWidth / 2 + tileWidth / 2;
            for (int i = 0; i < codes.Length; i++)
            {
                var tile = Instantiate(tilePrefab, transform);
                tiles[i] = tile;
                tile.Code = codes[i];

                tile.transform.localPosition = new Vector3(xPos + tileWidth * i, 0, 0);
                tile.transform.localRotation = Quaternion.identity;
            }
        }

        public void RegisterClick(Action onClick)
        {
            foreach (var tile in tiles)
            {
                // Replaces any earlier handler on each tile; must follow Create, which fills
                // tiles.
                tile.OnClick = onClick;
            }
        }
    }
}
