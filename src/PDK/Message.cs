/*
 * Event-queue messages for the game.pdk channel: play requests, played and dealt cards, completion
 * of dealing, a round and a game, remaining cards, settlement amounts and dealer streaks.
 * TextNumColor, a colour triple for numeric text, is plain serializable data. Cards travel as
 * ChinesePokerAI.TCardNo arrays and players as seat indices. ShowCardCountModel names the channel
 * through the Channel property; the other messages pass game.pdk as the second constructor
 * argument.
 */
using System;
using UnityEngine;
using GameBase;
using Logger = DebugWrapper.Logger;

namespace PDK
{
    /// <summary>
    /// Client request to play cards from a seat in a room; Cards is null unless set.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TRequestOutCardMsg
    {
        /// <summary>
        /// 房间ID
        /// </summary>
        public string RoomName;

        /// <summary>
        /// 是哪个座位出牌
        /// </summary>
        public int SeatIndex;

        /// <summary>
        /// 出的牌
        /// </summary>
        public ChinesePokerAI.TCardNo[] Cards;
    }

    /// <summary>
    /// 服务器发的通知客户端可以开始出牌的消息
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TRequestPlayCardsMsg
    {
        /// <summary>
        /// 轮到哪个玩家出牌
        /// </summary>
        public int seatIdx;
        /// <summary>
        /// 是否首家出牌，需要出黑桃3
        /// </summary>
        public bool isFirstPlaying;
        /// <summary>
        /// json串，其中有必须要的牌（点击自动提示时必须出这些牌）
        /// </summary>
        public string mustHitCardsStr;
        /// <summary>
        /// json串，（自己）可能的牌型
        /// </summary>
        public string combinationsStr;        /// <summary>
        /// 必须出黑桃3
        /// </summary>
        public bool mustOutSpade3;
    }

    /// <summary>
    /// 服务器发的通知客户端刷新某个玩家出的牌的消息
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TPlayedCardsMsg
    {
        /// <summary>
        /// 哪个玩家出的牌
        /// </summary>
        public int seatIdx;
        /// <summary>
        /// 出的牌的牌号
        /// </summary>
        public ChinesePokerAI.TCardNo[] cards;

        /// <summary>
        /// 牌型
        /// </summary>
        public ChinesePokerAI.TCardCombination comb;
        /// <summary>
        /// isBombSucc and bombTarget are set together for a bomb play.
        /// </summary>
        public bool isBombSucc;
        public int bombTarget;
    }

    /// <summary>
    /// 服务器发的通知客户端发牌完毕的消息
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TDealedCardsMsg
    {
        /// <summary>
        /// 哪个玩家的牌
        /// </summary>
        public int seatIdx;
        /// <summary>
        /// 牌号
        /// </summary>
        public ChinesePokerAI.TCardNo[] cards;
    }

    /// <summary>
    /// Reports that dealing is complete, with the marker card, the seat that holds it and its
    /// index.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TDealedCardsCompletionInfo
    {
        /// <summary>
        /// 地主牌
        /// </summary>
        public ChinesePokerAI.TCardNo markerCard;

        public int markerCardOwnerSeatIdx;

        public int markerCardIndex;
    }

    /// <summary>
    /// 服务器发的通知客户端一轮出牌结束的消息
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TRoundCompletionInfo
    {
        /// <summary>
        /// 本轮胜利的玩家
        /// </summary>
        public int winnerSeatIdx;

        /// <summary>
        /// 游戏结束
        /// </summary>
        public bool isGameOver;
    }

    /// <summary>
    /// Game results: the winner's index and an array of WinFanInfo.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TGameCompletionInfos
    {
        /// <summary>
        /// 胜利者的索引
        /// </summary>
        public int winnerIdx;

        /// <summary>
        /// Null unless assigned.
        /// </summary>
        public WinFanInfo[] winFanInfos;
    }

    //当剩余的牌在一定时间后刷新客户端
    [EventQueueMessage("", "game.pdk")]
    public struct TRemainCardsMsg
    {
        public int seatIdx;
        public ChinesePokerAI.TCardNo[] cards;
    }

    /// <summary>
    /// Carries only the seat concerned.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TBaoPaiMsg
    {
        public int seatIdx;
    }

    /// <summary>
    /// One seat's money amount; TXiaYuMsg holds an array of these.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TXiaYuMoneyInfo
    {
        public int seatIndex;
        public int money;
    }

    [EventQueueMessage("", "game.pdk")]
    public struct TXiaYuMsg
    {
        /// <summary>
        /// Per-seat amounts, each pairing a seat index with money, along with the winner index and
        /// tax.
        /// </summary>
        public TXiaYuMoneyInfo[] moneyInfos;
        public int winnerIndex;
        public int tax;
    }

    /// <summary>
    /// reset, Seat, CardCount and Multiple drive a card-count display.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.pdk")]
    public struct ShowCardCountModel
    {
        public bool reset;
        /// <summary>
        /// The seat is given as a TSeatType, not an int index as in the other messages here.
        /// </summary>
        public TSeatType Seat;
        public int CardCount;
        public int Multiple;
    }

    /// <summary>
    /// Remaining card count for one seat, with a flag that says whether the count has already been
    /// shown.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TRemainCardsCountMsg
    {
        public int seatIdx;
        public int remainCount;
        public bool hasShownRemainCount;
    }


    /// <summary>
    /// Carries only the marker card.
    /// </summary>
    [EventQueueMessage("", "game.pdk")]
    public struct TMarkerCardMsg
    {
        /// <summary>
        /// 地主牌
        /// </summary>
        public ChinesePokerAI.TCardNo marderCard;
    }

    [EventQueueMessage("", "game.pdk")]
    public struct TContinuouslyDealerMsg
    {
        /// <summary>
        /// 连庄玩家
        /// </summary>
        public int SeatIndex;

        /// <summary>
        /// 连庄次数
        /// </summary>
        public int DealerTimes;
    }

    /// <summary>
    /// Serializable colour set (main, top, bottom) with no queue attribute.
    /// </summary>
    [Serializable]
    public struct TextNumColor
    {
        public Color MainColor;
        public Color TopColor;
        public Color BottomColor;
    }
}
