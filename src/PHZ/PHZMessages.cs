/*
 * A ming tang enum and messages on the game.phz channel. Each message is keyed by seat and carries
 * ScripCardType.TScripCardNo cards, flags or a countdown.
 */
using GameBase;

namespace PHZ
{
    /// <summary>
    /// 名堂类型
    /// </summary>
    public enum MingTangType
    {
        /// <summary>
        /// unknownMingtTang is 0, the default for an unset MingTangType.
        /// </summary>
        unknownMingtTang,
        dianpao,
        pinghu,
        zimo,
        xiaohuzimo,
        dianhu,
        honghu,
        duiduihu,
        pengpenghu,
        jiangjianghu,
        wuhu,
        dazi,
        xiaozi,
        haidihu,
        haidilaoyue,
        quanqiuren,
        qiqiaodui,
        gangshanghua,
        qiangganghu,
        gangshangpao,
        haohuaqiqiaodui,
        shuanggangshangpao,
        shuanggangshanghua,
        sixi,
        banbanhu,
        queyise,
        liuliushun,
        santong,
        shuahou,
        qingyise,
        dihu,
        tianhu,
    }

    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TBaKuai
    {
        public int SeatIndex;
        public bool IsBaKuai;
    }

    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TBuZhang
    {
        public int SeatIndex;
        public ScripCardType.TScripCardNo CardNo;
    }

    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TButtCard
    {
        public int SeatIndex;
        public ScripCardType.TScripCardNo CardNo;
    }

    /// <summary>
    /// Uses lower camel case actionKey and seatIndex, unlike the other messages here.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TChooseHit
    {
        public int actionKey;
        public int seatIndex;
    }

    /// <summary>
    /// Countdown for one seat, with a flag for bank time.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TCountDown
    {
        public int SeatIndex;
        public int CountDown;
        public bool IsBankTime;
    }

    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TDaCard
    {
        public int SeatIndex;
        public ScripCardType.TScripCardNo CardNo;
        public bool IsHandCard;
    }

    /// <summary>
    /// Dealt cards for one seat as an array; null when unset.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.phz")]
    public struct TDealCard
    {
        public int SeatIndex;
        public ScripCardType.TScripCardNo[] CardNos;
    }
}
