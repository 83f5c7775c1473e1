/*
 * TileAction names the tile operations, and each struct here bundles the arguments for one of
 * them: walls, wind arrangement, dealing, drawing, discarding, making a group, showing a hand and
 * winning. Seats are given as WindDirection values and tiles as TileData or TileDataList.
 * MakeGroupArgs serves several actions, so it carries the TileAction itself and a gang type.
 */
using System;
namespace Mahjong.Model
{
    public enum TileAction
    {
        /// <summary>
        /// Unknown is 0, so an unset TileAction reads as Unknown.
        /// </summary>
        Unknown = 0,

        MakeWalls,
        Deal,
        Draw,
        Discard,
        Peng,
        Eat,
        Gang,
        Bu,
        Win,
        ShowHand,
        ArrangeWind
    }

    public struct MakeWallArgs
    {
        public WindDirection dealerWind;
        public int totalTileCount;
    }

    public struct ArrangeWindArgs
    {
        public WindDirection handWind;
    }

    public struct DealArgs
    {
        public WindDirection dealerWind;
        public WindDirection startWind;

        public int drawStackIndex;
        public int remainTileIndex;
        public TileDataList selfTileDataList;
    }

    public struct DrawArgs
    {
        public int drawIndex;
        /// <summary>
        /// isStack and drawIndex together say where the drawn tile is taken from.
        /// </summary>
        public bool isStack;
        public WindDirection toWind;
        public TileDataList tileDataList;
        public bool needArrange;
    }

    public struct DiscardArgs
    {
        public WindDirection handWind;
        public TileDataList tileDataList;
        public bool needArrange;
    }

    public struct MakeGroupArgs
    {
        public TileAction action;

        public WindDirection handWind;
        public TileData comeTileData;
        public TileDataList fellowTileDataList;
        public GangInfo.Type gangbuType;
    }

    public struct ShowHandArgs
    {
        public WindDirection handWind;
        public WindDirection winnerWind;
        /// <summary>
        /// The hand is given without the winning tiles, which WinArgs carries separately.
        /// </summary>
        public TileDataList tileDataListWithoutWinTiles;
    }

    public struct WinArgs
    {
        public WindDirection winnerWind;
        public WindDirection loserWind;
        public TileDataList winTileDataList;
    }
}
