/*
 * Offers a player a move to a higher-multiple server once the server reports a play limit, for the
 * one game and room type that IsSupport accepts. EnterHall records the current server and
 * registers this controller on a ServerLimitMsgParser's event queue, and ExitHall removes it
 * again. When recv_limit_info gets a limit message, it loads the server list and picks a suggested
 * server. It then pushes a ServerLimitModel whose callback is reqJumpRoom, so confirming in the
 * view sends a JumpServerRequest for the suggested server.
 */
using Common.GameModel.View;
using GameBase;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Common.GameModel.ServerLimit
{
    public class ServerLimitModelController: GameModelControllerBase
    {
        /// <summary>
        /// True only when the game signature is "3DCSMJ" and the room type is NORMAL; every other
        /// pair gives false.
        /// </summary>
        public static bool IsSupport(string game, RoomType roomType)
        {
            return game == "3DCSMJ" && roomType == RoomType.NORMAL;
        }
        private ServerLimitMsgParser m_parser;

        /// <summary>
        /// Taken from the EnterHall command, and recv_limit_info compares against its m_Multiple,
        /// so EnterHall must run before a limit message is handled.
        /// </summary>
        private TGameServerBase m_curServer;
        /// <summary>
        /// reqJumpRoom sends this server; each server-list result overwrites it, with null when no
        /// higher server exists.
        /// </summary>
        private TGameServerBase m_sugServer;
        public void recv_limit_info(TimeLimitMsg msg, long ticks)
        {
            // Messages with IsLimit false are dropped with no server lookup and no popup.
            if (!msg.IsLimit)
            {
                return;
            }
            // The pick runs in the subscription once the server list arrives: it takes the lowest
            // m_Multiple strictly above the current one, e.g. current 2 with servers 1, 2, 5, 10
            // gives 5.
            Components.App.dataUpdater.GetOrSyncGameServers(Components.App.database.ServerGameType)
                .Subscribe(data =>
                {
                    // 得到推荐房间
                    m_sugServer = data.Where(d => d.m_Multiple > m_curServer.m_Multiple)
                                      .OrderBy(s => s.m_Multiple)
                                      .FirstOrDefault();

                    // With no server above the current multiple, nothing is pushed and the player
                    // sees no popup.
                    if (m_sugServer == null)
                    {
                        return;
                    }

                    // The view calls this callback only on confirm, which leads to reqJumpRoom.
                    this.SafePush(new ServerLimitModel
                    {
                        Force = msg.Force,
                        Round = msg.Round,

                        SuggestServer = m_sugServer.m_ServerName,
                        CurrentServer = m_curServer.m_ServerName,

                        callback = reqJumpRoom,
                    });

                });
        }

        public void reqJumpRoom()
        {

            PushToCtrler(new JumpServerRequest
            {
                RoomType = RoomType.NORMAL,
                Server = m_sugServer,
                GameSign = AppController.GameSign,
            });
        }


        public override void EnterHall(GameModelEvents.EnterHall cmd, long receiveTimeTicks)
        {
            // Registering here pairs with the Unregister and Disable in ExitHall; the parser is
            // rebuilt on each hall entry.
            m_parser = Components.CommMsgParser.BuildParser<ServerLimitMsgParser>();
            m_parser.EventQueue.Register(this);
            m_curServer = cmd.ServerInfo;
        }

        public override void ExitHall(GameModelEvents.ExitHall cmd, long receiveTimeTicks)
        {
            // The null check makes ExitHall do nothing when EnterHall never ran or the parser was
            // already released.
            if (m_parser != null)
            {
                m_parser.EventQueue.Unregister(this);
                m_parser.Disable();
                m_parser = null;
            }
        }

        public override void EnterRoom(GameModelEvents.EnterRoom cmd, long receiveTimeTicks)
        {
        }

        public override void StartGame(TGameStartViewCmd cmd, long receiveTimeTicks)
        {
        }

        public override void EnterBalance(GameModelEvents.EnterBalance cmd, long receiveTimeTicks)
        {
        }

    }
}
