/*
 * One table maps each message tag to its handler. It is built lazily, once, and used both to
 * register every handler on the default channel and to remove them, so both cover the same tags.
 * Most handlers pass the string fields to a ParseRoomProtocol method and push the result. A few
 * build the struct directly, and sg_Select_Action also keeps the arrival time.
 */
using System.Collections.Generic;
using System.Linq;
using GameBase;
using GameModel;
using ScripCardType;
using static GameBase.DispatchMessage;

namespace PHZ
{
    /// <summary>
    /// The zipai game's inner comm: each PHZ server message is parsed (by ParseRoomProtocol or the
    /// message's own Unpack) and pushed to the room's queue, where ZiPaiRoomController takes it. The
    /// round start (sg_Begin_Play) is its base's. Requests go out through the room comm.
    /// </summary>
    public class TGameComm : TGameCommBase
    {
        /// <summary>
        /// Cached table, created on the first MsgProcs call. Its lambdas capture this, so PushMsg
        /// goes to this comm's queue.
        /// </summary>
        private Dictionary<string, TMessageProc> m_MsgProcs;

        /// <summary>
        /// The base's handlers are registered first, then each table entry on TChannel.chDefault.
        /// </summary>
        public override void RegisterAllMsgProcs()
        {
            base.RegisterAllMsgProcs();
            foreach (var proc in MsgProcs())
            {
                RegisterMsgProc(proc.Key, proc.Value, TChannel.chDefault);
            }
        }

        /// <summary>
        /// Handlers are removed by tag, using the same table that registered them.
        /// </summary>
        public override void RemoveAllMsgProcs()
        {
            base.RemoveAllMsgProcs();
            foreach (var proc in MsgProcs())
            {
                RemoveMsgProc(proc.Key);
            }
        }

        /// <summary>
        /// The table is built once, and later calls return the same dictionary, so registering and
        /// removing see identical entries. A tag listed twice would make the initializer throw
        /// ArgumentException on the first call.
        /// </summary>
        private Dictionary<string, TMessageProc> MsgProcs()
        {
            if (m_MsgProcs == null)
            {
                // Each handler gets the fields s and the arrival ticks t. Of these entries, only
                // sg_CountDown and sg_Select_Action use t.
                m_MsgProcs = new Dictionary<string, TMessageProc>
                {
                    { GameMsgType.sg_Fa_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseDealCard(s)) },
                    { GameMsgType.sg_Fa_Pai_Last, (s, t) => PushMsg(ParseRoomProtocol.ParseDealCardLast(s)) },
                    // The card and seat are the ones of the last sg_Fa_Pai_Last.
                    { GameMsgType.sg_Fa_Pai_Last_InHand, (s, t) => PushMsg(new TDealCardLastInHand()) },
                    { GameMsgType.sg_Select_Action, didReceiveSelectAction },
                    { GameMsgType.sg_Select_Action_Cancel, (s, t) => PushMsg(ParseRoomProtocol.ParseSelectActionCancel(s)) },
                    { GameMsgType.sg_CountDown, (s, t) => PushMsg(ParseRoomProtocol.ParseCountDown(s, t)) },
                    { GameMsgType.sg_Seize_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseSeizeCard(s)) },
                    { GameMsgType.sg_Table_HuXi, (s, t) => PushMsg(ParseRoomProtocol.ParseTableHuXi(s)) },
                    { GameMsgType.sg_Ba_Kuai, (s, t) => PushMsg(ParseRoomProtocol.ParseBaKuai(s)) },
                    { GameMsgType.sg_Wei_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseWeiCard(s)) },
                    { GameMsgType.sg_Pao_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParsePaoCard(s)) },
                    { GameMsgType.sg_Ti_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseTiCard(s)) },
                    { GameMsgType.sg_Bu_Zhang, (s, t) => PushMsg(ParseRoomProtocol.ParseBuZhang(s)) },
                    { GameMsgType.sg_Da_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseDaCard(s)) },
                    { GameMsgType.sg_Eat_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseEatCard(s)) },
                    { GameMsgType.sg_Pen_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseButtCard(s)) },
                    { Protocol.sg_FanXing, (s, t) => PushMsg(TFanXing.Unpack(s)) },
                    { Protocol.sg_FanXing_Money, (s, t) => PushMsg(TFanXingMoney.Unpack(s)) },
                    { GameMsgType.sg_Win_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseWinCard(s)) },
                    { GameMsgType.sg_ChooseHit, (s, t) => PushMsg(ParseRoomProtocol.ParseChooseHit(s)) },
                    { GameMsgType.sg_Win_None, (s, t) => PushMsg(ParseRoomProtocol.ParseWinNone(s)) },
                    { GameMsgType.sg_Runaway, (s, t) => PushMsg(ParseRoomProtocol.ParseRunAway(s)) },
                    { GameMsgType.sg_Return, (s, t) => PushMsg(ParseRoomProtocol.ParseReturn(s)) },
                    { GameMsgType.sg_Hand_Pai, (s, t) => PushMsg(ParseRoomProtocol.ParseHandCard(s)) },
                    { GameMsgType.sg_Hand_WeiPai, (s, t) => PushMsg(ParseRoomProtocol.ParseHandWeiCard(s)) },
                    { GameMsgType.sg_Hand_TiPai, (s, t) => PushMsg(ParseRoomProtocol.ParseHandTiCard(s)) },
                    // <sg_ShengPais> x {card}*: the cards left in the pile.
                    { GameMsgType.sg_ShengPais, (s, t) => PushMsg(new TShengCards { CardNos = TScripCardCommonFunction.StrListToScripCardNos(s, 2).ToList() }) },
                    { GameMsgType.sg_Win_PaiXing, (s, t) => PushMsg(ParseRoomProtocol.ParseWinPaiXing(s)) },
                    { GameMsgType.sg_Win_HuaYang, (s, t) => PushMsg(ParseRoomProtocol.ParseWinMingTang(s)) },
                    { GameMsgType.sg_FengDing, (s, t) => PushMsg(ParseRoomProtocol.ParseFenDing(s)) },
                };
            }
            return m_MsgProcs;
        }

        /// <summary>
        /// Keeps the arrival time, from which the controller counts the time left to choose.
        /// </summary>
        private void didReceiveSelectAction(List<string> strList, long receivedTimeTicks)
        {
            // ParseSelectAction receives only the fields, so the arrival ticks are set on its
            // result here, before it is queued.
            var msg = ParseRoomProtocol.ParseSelectAction(strList);
            msg.ReceiveTimeTicks = receivedTimeTicks;
            PushMsg(msg);
        }
    }
}
