namespace Mahjong
{
    /// <summary>
    /// A gang (or bu) offered by or sent to the server: the tile and how the four tiles come
    /// together. The server sends the type as its integer value.
    /// </summary>
    public struct GangInfo
    {
        public enum Type
        {
            /// <summary>
            /// On top of a peng already laid down.
            /// </summary>
            None = 0,
            /// <summary>
            /// Four tiles out of the own hand.
            /// </summary>
            Hidden = 1,
            /// <summary>
            /// The fourth tile drawn onto an own peng.
            /// </summary>
            Shown = 2,
            /// <summary>
            /// Three in hand and the fourth from another player's discard.
            /// </summary>
            FromOthers = 3,
        }

        public int tileCode;
        public Type type;

        public GangInfo(int tileCode, Type type)
        {
            this.tileCode = tileCode;
            this.type = type;
        }

        public override string ToString()
        {
            return string.Format("{0};{1}", tileCode, (int)type);
        }
    }
}
