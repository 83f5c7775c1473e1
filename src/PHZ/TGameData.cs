using System.Collections.Generic;
using GameModel;
using ScripCardType;

namespace PHZ
{
    /// <summary>
    /// One zipai round's data as the room controller gathers it from the server's messages: each
    /// seat's hand, HuXi and money change (indexed by server seat), the last dealt card, the base
    /// cards, the winning card, pai xing, ming tang, fen ding and fan xing. Restart clears it in
    /// place for the next round.
    /// </summary>
    public class TGameData : TGameDataBase
    {
        /// <summary>
        /// One seat's data of the round.
        /// </summary>
        public class PlayerData
        {
            public List<TScripCardNo> HandCardNos = new List<TScripCardNo>();
            public bool IsBaKuai;
            public int TableHuXi;
            public THandWeiCard HandWeiCard;
            public THandTiCard HandTiCard;
            public int ChangeMoney;

            public void AddHandCardNos(TScripCardNo[] cardNos)
            {
                if (cardNos != null)
                {
                    HandCardNos.AddRange(cardNos);
                }
            }

            public void ClearHandCard()
            {
                HandCardNos.Clear();
            }
        }

        /// <summary>
        /// The most seats a zipai table has.
        /// </summary>
        private const int MaxPlayerCount = 4;

        public readonly PlayerData[] PlayerGameDatas = new PlayerData[MaxPlayerCount];

        // Fields, not properties: the controller clears and fills these structs in place.
        public TDealCardLast DealCardLast;
        public TWinCard WindCard;
        public TWinPaiXing WinPaiXing;
        public TWinMingTang WinMingTang;
        public TFenDing FenDing;

        public int SelfTableHuXi;
        public readonly List<TScripCardNo> BaseCardNos = new List<TScripCardNo>();
        public readonly List<TFanXing> FanXing = new List<TFanXing>();
        public TFanXingMoney? FanXingMoney;

        public TGameData()
        {
            Restart();
        }

        public PlayerData this[int seatIndex]
        {
            get { return PlayerGameDatas[seatIndex]; }
        }

        public int WinSeatIndex
        {
            get { return WindCard.SeatIndex; }
        }

        public bool IsFenDing
        {
            get { return FenDing.IsFenDing; }
        }

        /// <summary>
        /// A capped (fen ding) round counts the capped tun; otherwise the ming tang's total.
        /// </summary>
        public int FinalTunCount
        {
            get { return FenDing.IsFenDing ? FenDing.TunCount : WinMingTang.TotalTunCount; }
        }

        public override void Restart()
        {
            base.Restart();
            for (int i = 0; i < PlayerGameDatas.Length; i++)
            {
                PlayerGameDatas[i] = new PlayerData();
            }
            DealCardLast.Clear();
            WindCard.Clear();
            WinPaiXing.Clear();
            WinMingTang.Clear();
            FenDing.Clear();
            SelfTableHuXi = 0;
            BaseCardNos.Clear();
            FanXing.Clear();
            FanXingMoney = null;
        }
    }
}
