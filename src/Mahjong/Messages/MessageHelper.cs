using System;

namespace Mahjong.Messages
{
    /// <summary>
    /// Field helpers shared by the mahjong messages: a tile list travels as one field of codes
    /// split by ';'.
    /// </summary>
    public static class MessageHelper
    {
        public static int[] ParseTileCodeList(string str)
        {
            if (string.IsNullOrEmpty(str)) { return new int[0]; }
            return Array.ConvertAll(str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
        }

        public static string TileCodeListToString(int[] tileCodes)
        {
            return tileCodes == null ? string.Empty : string.Join(";", tileCodes);
        }
    }
}
