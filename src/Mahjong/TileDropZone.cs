/*
 * Defines a screen-space drop area and gives feedback as a dragged tile enters or leaves it.
 * CheckInbound tests a tile's viewport position against the area. SetTileState then scales the
 * tile and any attached tiles up or back down and toggles their win-ready effect, while
 * _currentTile records the tile inside so that repeated enter or leave calls do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Mahjong
{
    /// <summary>
    /// 麻将牌的Drop区域。
    /// </summary>
    [ExecuteInEditMode]
    public class TileDropZone : MonoBehaviour
    {
        /// <summary>
        /// 对应start point即transform.position的比例坐标
        /// </summary>
        public Rect dropZoneViewportRect;

        /// <summary>
        /// When false, CheckInbound reports every tile as outside.
        /// </summary>
        public bool isActive = true;

        /// <summary>
        /// 当牌位于dropZone中时，该牌相对于正常缩放的倍率。用于给予玩家反馈是否发生了drop。
        /// </summary>
        public float dropZoneTileScale = 1.3f;

        public bool showDropZone = true;

        /// <summary>
        /// 记录最近一次drop zone和并且至今没有drop zone出的牌
        /// </summary>
        private Tile _currentTile;

        /// <summary>
        /// dropZoneViewportRect holds a center and a size; this turns it into a Rect whose x and y
        /// are the minimum corner. A center x of 0.5 with width 0.4 spans 0.3 to 0.7.
        /// </summary>
        private Rect ActualDropZoneViewportRect
        {
            get
            {
                return new Rect(
                    dropZoneViewportRect.x - dropZoneViewportRect.width * 0.5f,
                    dropZoneViewportRect.y - dropZoneViewportRect.height * 0.5f,
                    dropZoneViewportRect.width,
                    dropZoneViewportRect.height);
            }
        }

        /// <summary>
        /// 牌是否拖入了区域
        /// </summary>
        public void SetTileState(Tile baseTile, IEnumerable<Tile> attachedTiles, bool isIn)
        {
            if (baseTile == null)
            {
                return;
            }

            // 相同牌重复操作没意义
            if ((baseTile == _currentTile && isIn) || (baseTile != _currentTile && !isIn))
            {
                return;
            }

            // Only an enter for a tile other than the recorded one, or a leave for the recorded
            // tile, gets this far. The base tile comes first, and a null attachedTiles affects the
            // base tile alone.
            var tiles = new List<Tile> { baseTile };

            if (attachedTiles != null)
            {
                tiles.AddRange(attachedTiles);
            }

            if (isIn)
            {
                _currentTile = baseTile;
                ToggleTilesFx(tiles, true);
            }
            else
            {
                ToggleTilesFx(tiles, false);
                _currentTile = null;
            }
        }

        private void ToggleTilesFx(IEnumerable<Tile> tiles, bool isOn)
        {
            if (tiles == null || tiles.Count() == 0)
            {
                return;
            }

            // All tweens join one sequence, so every tile scales together over 0.2 seconds under a
            // single OutCubic ease; leaving returns them to scale 1.
            var seq = DOTween.Sequence();

            foreach (var tile in tiles)
            {
                tile.ToggleWinReadyFx(isOn);
                seq.Join(tile.transform.DOScale(isOn ? dropZoneTileScale : 1, 0.2f));
            }

            seq.SetEase(Ease.OutCubic);
        }

        private void OnGUI()
        {
        }

        /// <summary>
        /// A null tile yields the viewport origin instead of throwing.
        /// </summary>
        private Vector3 GetTileViewportPos(Tile tile)
        {
            if (tile == null)
            {
                return Vector3.zero;
            }
            // Needs a camera tagged MainCamera. Viewport coordinates run from 0 to 1 across the
            // screen, the same units as the drop rect.
            return Camera.main.WorldToViewportPoint(tile.transform.position);
        }

        public bool CheckInbound(Tile tile)
        {
            if (!isActive)
            {
                return false;
            }

            var tilePos = GetTileViewportPos(tile);
            // The bounds are inclusive on all four sides.
            return tilePos.x >= ActualDropZoneViewportRect.xMin && tilePos.x <= ActualDropZoneViewportRect.xMax
                   && tilePos.y >= ActualDropZoneViewportRect.yMin && tilePos.y <= ActualDropZoneViewportRect.yMax;
        }
    }
}
