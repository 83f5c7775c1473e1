/*
 * Handles the shared begin-play message and holds per-game data. TGameCommBase adds a handler for
 * sg_Begin_Play on top of the base registrations and turns the message's string fields into a
 * TGameStartMsg passed to PushMsg. TGameDataBase stores seat, room and state values that Restart
 * resets.
 */
using System.Collections.Generic;
using UnityEngine;
using ModelBase;
using GameBase;
using static GameBase.DispatchMessage;
using AssemblyScripCardInfo;
using ScripCardType;
using PHZConfig;
using PHZAudio;
using GameData;

namespace GameModel
{
    /// <summary>
    /// 游戏的数据与逻辑相关
    /// </summary>
    public class TGameCommBase : TModelCommBase
    {
        #region 方法

        /// <summary>
        /// 注册所有消息处理函数
        /// </summary>
        public override void RegisterAllMsgProcs()
        {
            base.RegisterAllMsgProcs();
            // Removal in RemoveAllMsgProcs uses the same sg_Begin_Play key, so the two must stay
            // in step.
            RegisterMsgProc(TGameCommonMsgType.sg_Begin_Play, didReceivedBeginPlay, TChannel.chDefault);
        }

        /// <summary>
        /// 删除所有消息处理函数
        /// </summary>
        public override void RemoveAllMsgProcs()
        {
            base.RemoveAllMsgProcs();
            RemoveMsgProc(TGameCommonMsgType.sg_Begin_Play);
        }

        /// <summary>
        /// 接收到发牌消息
        /// </summary>
        /// <param name="strList"></param>
        /// <param name="receivedTimeTicks"></param>
        protected void didReceivedBeginPlay(List<string> strList, long receivedTimeTicks)
        {
            // Fields are read by position: index 4 is the maximum playing-card time and index 3
            // the maker seat. The list needs at least 5 entries and both values must be integers,
            // or the indexer or int.Parse throws.
            var msg = new TGameStartMsg()
            {
                MsMaxPlayingCardTime = int.Parse(strList[4]),
                MakerSeatIdx = int.Parse(strList[3]),
            };
            PushMsg(msg);
        }

        #endregion
    }
    /// <summary>
    /// 游戏数据类,只有存储数据的列表与基本操作
    /// </summary>
    public class TGameDataBase
    {
        public int SelfSeatIndex { get; set; }
        public string RoomId { get; set; }
        public string ServerName { get; set; }
        public int ActionKey { get; set; }
        public bool IsInHistroy { get; set; }
        public int Tax { get; set; }
        /// <summary>
        /// 是否正在选择吃碰
        /// </summary>
        public bool IsInChooseHit { get; set; }
        /// <summary>
        /// 开始游戏的数据
        /// </summary>
        public TGameStartMsg BeginPlay { get; set; }

        /// <summary>
        /// Resets everything except ServerName and BeginPlay; seat index and action key go to -1.
        /// </summary>
        public virtual void Restart()
        {
            SelfSeatIndex = -1;
            RoomId = "";
            Tax = 0;
            ActionKey = -1;
            IsInHistroy = false;
            IsInChooseHit = false;
        }

    }
}
