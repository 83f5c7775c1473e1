/*
 * Entry points for starting any kind of game. Local scene games are loaded behind a cut-scene.
 * Server games go through AppController.JoinGameServer, either directly or after converting a
 * server record. A user's running game is reopened from their latest activity. The two static
 * checks classify game types, and the second one builds on the first.
 */
using Common;
using Components;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Prop.Data;
using GameBase;
using UniRx;
using UnityEngine;
using Nornerio.Bamboo.Extension;
using Nornerio.Bamboo.Engine;
using Nornerio.Bamboo.Autobahn;
using Components.User;
using Common.Module.OpenerModule;

namespace PokerGames.Common.Generic
{
    /// <summary>
    /// 一站式全类型游戏加载器
    /// </summary>
    public class GameLoader
    {
        /// <summary>
        /// 进入自能游戏（消消乐，找物品等）
        /// </summary>
        public void EnterLocalGame(SceneType sceneType)
        {
            // The room scene controller is destroyed before the local scene loads.
            Components.App.controllerHub.DestroySceneController(SceneType.RoomScene);
            // Any scene type other than the two listed passes an empty name to SetEnterRoom.
            string gameName = "";
            switch (sceneType)
            {
                case SceneType.XiaoXiaoLe:
                    gameName = "消消乐";
                    break;
                case SceneType.JiBuQi:
                    gameName = "步数小游戏";
                    break;
            }
            // The scene load sits in the callback given to CutScene.Show, so it runs when the
            // cut-scene invokes it, not right away.
            CutScene.Show(() =>
            {
                SceneLoader.Instance.Load(sceneType, true);
            }).SetEnterRoom(RoomType.NORMAL, gameName, string.Empty, 0);
        }

        /// <summary>
        /// 方式1. 恢复/加入服务器游戏
        /// </summary>
        public void EnterSererGame(string gameSign, GameBase.TGameServerBase joinedServer, RoomType roomType)
        {
            global::Common.AppController.Instance.JoinGameServer(gameSign, joinedServer, roomType);
        }

        /// <summary>
        /// 方式2.恢复/加入服务器游戏
        /// </summary>
        public void EnterSererGame(GameServerCommData server, RoomType roomType = RoomType.NORMAL)
        {
            // Derives the game sign from the server's type and converts the record before calling
            // the first overload.
            var game = GameSigns.GetGameSign(server.type);
            EnterSererGame(game, GameBase.TGameServerBase.Convert(server), roomType);
        }

        /// <summary>
        /// The local games (match-three and the pedometer) are not server games. Every other type
        /// counts as one.
        /// </summary>
        public static bool IsServerGame(ServerGameType gameType)
        {
            if (gameType == ServerGameType.XiaoXiaoLe) return false;
            if (gameType == ServerGameType.JiBuQi) return false;
            return true;
        }

        /// <summary>
        /// AnPai and GamePK are excluded outright. Every other type falls through to IsServerGame,
        /// so the two local types also return false.
        /// </summary>
        public static bool IsSupportServerGame(ServerGameType type)
        {
            switch (type)
            {
                case    ServerGameType.AnPai:
                case    ServerGameType.GamePK:
                    return false;
            }         
            return IsServerGame(type);
        }

        /// <summary>
        /// 开始历史游戏
        /// </summary>
        /// <param name="user"></param>
        public void OpenRunningGame(string user)
        {
            // Refreshes the user's info and activity. The game location is opened only when the
            // latest activity is Playing; any other activity does nothing.
            Components.App.dataUpdater
                .SyncUsersInfoAndActivity(new[] { user })
                .Subscribe(lastestActivity =>
                {
                    if (lastestActivity.Type == UserActivityType.Playing)
                    {
                        Components.App.openerHub.OpenAsync<IHyperlink>(lastestActivity.Location);
                    }
                });
        }
    }
}
