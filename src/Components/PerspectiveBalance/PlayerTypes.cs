/*
 * Player flag and seat enums, plus a toggle message that sets one player view, picked by index, to
 * fully, partly or not visible.
 */
using System;

namespace Components.PerspectiveBalance
{
    [Serializable]
    public enum PlayerFlag
    {
        /// <summary>
        /// Null is 0. Bird flags come in hit and no-hit pairs: 7 and 8 for the first bird, 9 and 10
        /// for the second.
        /// </summary>
        Null = 0,
        Banker = 1,
        Player = 2,
        BigWin = 3,
        FanPao = 4,
        BankerContinue = 5,
        Piao = 6,
        Bird1Hit = 7,
        Bird1NoHit = 8,
        Bird2Hit = 9,
        Bird2NoHit = 10,
        Hu = 11,
        You = 12,
        Team = 13,
        DiZhu = 14,
    }
}

namespace Components.PlayerInfo
{
    public enum GameBubbleType
    {
        BuYao = 0,
        BaoPian = 1,
    }

    [Serializable]
    public enum GameSeatType
    {
        /// <summary>
        /// Poker4 is 0, so it is the default seat layout.
        /// </summary>
        Poker4 = 0,
        Poker3 = 1,
        Mahjong = 2,
        Poker5 = 3,
    }

    public interface IPlayerInfoSubView
    {
        void Init(UnityEngine.Transform trans, int playerCount);
    }

    public enum PlayerSeatType
    {
        Null = 0,
        Clockwis = 1,
        Anticlockwise = 2,
    }

    [Serializable]
    [GameBase.EventQueueMessage("", "game", Channel = "game")]
    public struct PlayerViewTogglerModel
    {
        public int index;
        public ViewType viewType;
        public bool showAnim;
    }

    public enum ViewType
    {
        FullyVisible = 0,
        PartlyVisible = 1,
        Hidden = 2,
    }
}
