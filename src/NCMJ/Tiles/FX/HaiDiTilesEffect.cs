/*
 * On a deal event, gives the backs of the wall's last _haidiStackCount stacks a shared darkened
 * material, which first takes its colour from the first tile of that range.
 */
using Mahjong;
using Mahjong.Model.View;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NCMJ.Tiles.FX
{
  /// <summary>
  /// 海底牌特效
  /// </summary>
  public class HaiDiTilesEffect : MonoBehaviour
  {
    [SerializeField]
    private int _haidiStackCount = 17;
    [SerializeField]
    private Material _darkenBackMat;

    public void RenderHaiDiTiles(TilesEffectArgs args)
    {
      if (args.action != Mahjong.Model.TileAction.Deal) {
        return;
      }

      List<Tile> tiles = TileManager.Instance.GetTiles();
      // Takes the last 2 * _haidiStackCount tiles, e.g. 34 with the default 17.
      var haidiTiles = tiles.Skip(tiles.Count() - _haidiStackCount * 2);
      var tile = haidiTiles.First();
      var matBak = tile.Renderer.sharedMaterials[2].color;
      // This writes to a shared material asset, so every renderer using it changes colour
      // together.
      _darkenBackMat.color = matBak;
      foreach (var t in haidiTiles) {
        Material[] mats = t.Renderer.sharedMaterials;
        mats[2] = _darkenBackMat;
        // The array must be assigned back, because changing the array got from sharedMaterials
        // alone does not update the renderer.
        t.Renderer.sharedMaterials = mats;
      }
    }
  }
}
