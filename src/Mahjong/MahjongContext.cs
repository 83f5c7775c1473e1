namespace Mahjong
{
    /// <summary>
    /// The context a tile carries in the plain mahjong rooms: whether the tile is a wildcard
    /// (赖子) this round. TileHighlightView lights the tiles that carry isLaizi.
    /// </summary>
    public class MahjongContext
    {
        public bool isLaizi;
    }
}
