using System;

namespace Mahjong.Model
{
    /// <summary>
    /// One tile of a command: its code and the game's own context object, which the view hands on
    /// to the tile it moves (e.g. an NCMJ tile context).
    /// </summary>
    public class TileData
    {
        public int code;
        public object context;

        /// <summary>
        /// makeContext may be null; the tile then carries no context.
        /// </summary>
        public static TileData Make(int code, Func<int, object> makeContext = null)
        {
            return new TileData
            {
                code = code,
                context = makeContext != null ? makeContext(code) : null,
            };
        }

        public override string ToString()
        {
            return code.ToString();
        }
    }
}
