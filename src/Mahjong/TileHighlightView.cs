using Components;
using Mahjong.Model;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// Lights the wildcard tiles of a hand: each tile whose MahjongContext marks it isLaizi gets
    /// the laizi effect (the child named LaiziFxName under the tile's RootFx), the other tiles of
    /// the hand lose it.
    /// </summary>
    public class TileHighlightView : ModelingViewInTime<TileHighlightModel>
    {
        public const string LaiziFxName = "LaiziFx";

        protected override void UpdateModel(TileHighlightModel model, ref float timeTaken)
        {
            timeTaken = 0;
            var manager = TileManager.Instance;
            if (manager == null || manager.Hands == null)
            {
                return;
            }
            var hand = manager.Hands[model.wind];
            if (hand == null)
            {
                return;
            }
            foreach (var tile in hand.tiles)
            {
                var ctx = tile.context as MahjongContext;
                SetLaiziFx(tile, model.type == TileHighlightType.Laizi && ctx != null && ctx.isLaizi);
            }
        }

        public static void SetLaiziFx(Tile tile, bool isOn)
        {
            if (tile == null || tile.RootFx == null)
            {
                return;
            }
            var fx = tile.RootFx.transform.Find(LaiziFxName);
            if (fx != null)
            {
                fx.gameObject.SetActive(isOn);
            }
        }
    }
}
