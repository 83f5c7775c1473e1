/*
 * Puts the highlight face material on each tile in the event whose NCMJTileContext reports its
 * code as upper jing, skipping null tiles and tiles with other contexts.
 */
using Mahjong;
using Mahjong.Model.View;
using UnityEngine;

namespace NCMJ.Tiles.FX
{
  /// <summary>
  /// 高亮精牌
  /// </summary>
  public class JingTilesEffect : MonoBehaviour
  {
    [SerializeField]
    private Material _highlightFaceMat;
    [SerializeField]
    private Material _normalFaceMat;

    public void HighlightJingTiles(TilesEffectArgs args)
    {
      if (args.Tiles == null) {
        return;
      }

      foreach (var tile in args.Tiles) {
        if (tile == null) {
          continue;
        }

        var ctx = tile.context as NCMJTileContext;
        if (ctx == null) {
          continue;
        }

        // Tiles that are not jing keep their current face, because nothing is reset here.
        if (ctx.checkShangJing(tile.Code)) {
          tile.SetMaterial(_highlightFaceMat, Tile.MaterialSlots.Face | Tile.MaterialSlots.FaceBorder, true);
        }
      }
    }
  }
}
