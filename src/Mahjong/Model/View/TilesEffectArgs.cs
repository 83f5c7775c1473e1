using System.Collections.Generic;

namespace Mahjong.Model.View
{
    /// <summary>
    /// What the tile view hands to its effect listeners after a command: the command and every
    /// tile it moved.
    /// </summary>
    public class TilesEffectArgs
    {
        public TileAction action;
        public bool isHistory;
        public TileCmd cmd;
        public List<Tile> Tiles = new List<Tile>();
    }
}
