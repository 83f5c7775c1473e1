/*
 * Tints the tiles at the end of the wall that are held in reserve, swapping material slot 2 of
 * each tile renderer.
 */
using Mahjong;
using Mahjong.Model;
using Mahjong.Model.View;
using UnityEngine;

namespace MITEDEX.View
{
    public class ReserveUpdater : MonoBehaviour
    {
        [UnityEngine.SerializeField] private Material normalMaterial;
        [UnityEngine.SerializeField] private Material reserveMaterial;

        private int ReserveCount = 0;

        public void DoUpdate(TilesEffectArgs args)
        {
            if (args.action == TileAction.Deal)
            {
                // Reserve size is the negated remain index: -4 gives 4 reserved tiles, and zero or
                // more leaves UpdateReserve doing nothing.
                ReserveCount = -args.cmd.GetDealArgs().remainTileIndex;
                UpdateReserve(ReserveCount);
            }
            else if (args.action == TileAction.Draw && args.cmd.drawIndex < 0)
            {
                // A draw from the end gives the drawn tiles back their normal material and marks
                // as many tiles at the current end as reserve.
                foreach (var tile in args.Tiles)
                    setMat(tile.Renderer, normalMaterial, 2);
                UpdateReserve(args.Tiles.Count);
            }
        }

        private void UpdateReserve(int count, int offset = 0)
        {
            if (ReserveCount <= 0) return;
            var tiles = TileManager.Instance.GetTiles();
            var endIndex = TileManager.Instance.TrustedEndIndex;
            // With end index 100, reserve 4 and count 4 this marks tiles 97 to 100.
            foreach (var tile in tiles.GetRange(endIndex - ReserveCount + 1 + offset, count))
                setMat(tile.Renderer, reserveMaterial, 2);
        }

        private void setMat(Renderer rder, Material mat, int index)
        {
            var mats = rder.sharedMaterials;
            mats[index] = mat;
            rder.sharedMaterials = mats;
        }
    }
}
