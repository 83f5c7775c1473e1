using System;

namespace Mahjong
{
    /// <summary>
    /// A group a player laid down (peng, eat, gang), kept for the balance screens.
    /// </summary>
    [Serializable]
    public class HandGroupInfo
    {
        public GroupType type;
        public int[] tileCodes;

        public HandGroupInfo(GroupType type, int[] tileCodes)
        {
            this.type = type;
            this.tileCodes = tileCodes;
        }
    }
}
