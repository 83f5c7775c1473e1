/*
 * Sends mahjong client requests and registers mahjong server responses for a room connection built
 * on RoomCommBase. The constructor rejects subclasses that derive directly from the non-generic
 * class, which pushes them to the generic form. Message registration turns on action keys for both
 * the Req and Resp types, then registers every response declared in Resp. Each send method passes
 * its message and tick count to AssembleAndSend.
 */
using GameBase;
using Mahjong.Messages;
using UnityEngine;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace Mahjong
{
    /// <summary>
    /// 麻将的RoomComm子类请继承MahjongRoomComm<DiceDrop, WinFan>
    /// </summary>
    public abstract class MahjongRoomComm<DiceDrop, WinFan> : MahjongRoomComm
        where DiceDrop : GameBase.IResponse
        where WinFan : GameBase.IResponse
    { }

    /// <summary>
    /// 麻将的RoomComm子类请继承MahjongRoomComm<DiceDrop, WinFan>
    /// </summary>
    public abstract class MahjongRoomComm : GameBase.RoomCommBase
    {
        /// <summary>
        /// Throws UnityException when a concrete subclass's direct base is the non-generic
        /// MahjongRoomComm. Classes that derive through MahjongRoomComm&lt;DiceDrop, WinFan&gt;
        /// pass, because their base type is the generic class.
        /// </summary>
        protected MahjongRoomComm()
        {
            var type = GetType();
            if (type != typeof(MahjongRoomComm<,>) && type.BaseType == typeof(MahjongRoomComm))
            {
                throw new UnityException("麻将的RoomComm子类请继承MahjongRoomComm<DiceDrop, WinFan>，别忘了提供对DiceDrop和WinFan的单独解析！");
            }
        }

        protected override void registerMsgProcs()
        {
            base.registerMsgProcs();
            // Without a dispatcher nothing is registered, and the action-key flags keep their
            // previous values.
            if (m_Dispatcher != null)
            {
                Resp.useActionKey = true;
                Req.useActionKey = true;
                RegisterAllResponsesInType<Resp>();
            }
        }

        public override void analyzePlayerBaseInfo(ref GameUserInfoMsg chr, List<string> strList)
        {
            chr.Parse(strList, 0L);
        }

        public void sendDiceSelect(Req.DiceSelect msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendDaPai(Req.DaPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendNullPai(Req.NullPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendPengPai(Req.PengPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendEatPai(Req.EatPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        /// <summary>
        /// 出牌或自己摸牌后的杠
        /// </summary>
        public void sendGangPai(Req.GangPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendBuZhangPai(Req.BuZhangPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendWinPai(Req.WinPai msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }

        public void sendSelectHaiDi(Req.SelectHaiDi msg, long ticks)
        {
            AssembleAndSend(msg, ticks);
        }
    }
}
