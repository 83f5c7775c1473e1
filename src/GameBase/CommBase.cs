/*
 * Contracts for the hall and room communication layer. Messages move as lists of strings: IRequest
 * assembles one, IResponse parses one, ICommDataSender sends one, and CommMsg carries one on
 * channel game.base. ICommBase drives a CardNetClient and a DispatchMessage, with connect, close,
 * per-frame update and blocking counters, one global and one per channel. IHallCommBaseDelegate
 * receives hall events such as joining a room, chat, queue updates, errors and heartbeat timeouts.
 * Listener interfaces register their handlers on a dispatcher and take the shared hall or room
 * data object.
 */
using System.Collections.Generic;

using Logger = DebugWrapper.Logger;

namespace GameBase
{
    public interface IRequest
    {
        /// <summary>
        /// Builds the outgoing message as a list of string fields; the caller supplies ticks.
        /// </summary>
        List<string> Assemble(long ticks);
    }

    public interface IResponse
    {
        /// <summary>
        /// Reads fields from a List&lt;string&gt;, the same form that IRequest.Assemble returns.
        /// </summary>
        void Parse(List<string> strList, long ticks);
    }

    public interface IHallCommBaseDelegate
    {
        void didReceiveInitCompletion();
        void didReceiveExitHall(bool isSelfExit, string userName);
        void didReceiveJoinedRoom(TJoinedGameRoomInfo roomInfo);
        void didReceivePlayerChat(TChatInfo info);
        void didReceiveGuideMessageInHall(TGuideMessage msg);
        void updateQueueInfo(TQueueInfo info);
        /// <summary>
        /// canReconnect tells the delegate whether a reconnect is possible after this hall error.
        /// </summary>
        void didReceiveErrInHall(string err, bool canReconnect);

        void didReceiveHeartTimeout(THeartBeatMsg msg);
    }

    /// <summary>
    /// The attribute puts this message on the game.base channel of the event queue.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct CommMsg
    {
        public List<string> data;
    }

    public interface ICommDataSender
    {
        /// <summary>
        /// 发送出牌数据
        /// </summary>
        bool sendData(List<string> strList);
    }

    /// <summary>
    /// Extends INetIODelegate, so every implementer also receives didReceiveNetState callbacks.
    /// </summary>
    public interface ICommBase : INetIODelegate
    {
        /// <summary>
        /// isClearDispatcher defaults to true when the caller omits it.
        /// </summary>
        void initComm(CardNetClient netCtrl, DispatchMessage dispatcher, bool isNeedNet, bool isClearDispatcher = true);
        bool connectComm(string hostName, int port);
        void retainSuperBlockCount();
        void releaseSuperBlockCount();
        /// <summary>
        /// Per-channel counterpart of retainSuperBlockCount, keyed by DispatchMessage.TChannel.
        /// </summary>
        void RetainBlockCount(DispatchMessage.TChannel channel);
        void ReleaseBlockCount(DispatchMessage.TChannel channel);
        void closeComm();
        void disableComm(bool isClosed);
        void update(long msElapsed);
        CardNetClient netCtrl { get; }
    }

    public interface IHallComm
    {
        HallCommDataBase refDataBase { get ; }
        CardNetClient netCtrl { get; }
        DispatchMessage dispatcher { get; }
    }

    /// <summary>
    /// The hall and room listeners differ only in the data type passed to setCommData.
    /// </summary>
    public interface IHallComListener
    {
        void registerMsgProcs(DispatchMessage dispatcher);
        void setCommData(HallCommDataBase data);
    }

    public interface IRoomComListener
    {
        void registerMsgProcs(DispatchMessage dispatcher);
        void setCommData(RoomCommDataBase data);
    }
}
