/*
 * Carries out a game hyperlink: it checks the target, announces the jump through the view
 * publisher, then enters a server or local game through GameLoader. Constructor subscriptions set
 * _needDelayGameJump while a round runs and clear it when the round ends; while it is set,
 * OpenAsync waits on _delayTaskSource. CurrentJumpGameEvent tracks the latest request, so a newer
 * call cancels an older wait, and a superseded call returns null without entering. Dispose drops
 * the subscriptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Components.DataCenter;
using Components.Prop;
using GameBase;
using GameBase.Http;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using PokerGames.Common.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseGame = PokerGames.Common.Generic.GameLoader;
using Button = UnityEngine.UI.Button;

namespace Components.HyperlinkOpeners
{
    public class GameHyperlinkOpener : AHyperlinkOpener<GameHyperlink>, IDisposable
    {
        private readonly GameLoader _gameLoader;
        private readonly IPub _viewPub;
        private readonly DataBaseUpdater _dataUpdater;

        private readonly CompositeDisposable _disposables;

        private bool _needDelayGameJump;
        /// <summary>
        /// Non-null only while one OpenAsync call is parked, waiting for the round to end.
        /// </summary>
        private TaskCompletionSource<Unit> _delayTaskSource;

        public JumpGameEvent CurrentJumpGameEvent { get; private set; }
        public bool IsWaitingJump => _delayTaskSource != null;
        /// <summary>
        /// False before any jump has been opened, because CurrentJumpGameEvent is still null.
        /// </summary>
        public bool IsJumping => CurrentJumpGameEvent?.Status == DoStatus.Todo;

        public GameHyperlinkOpener(
            GameLoader gameLoader,
            IPub viewPub,
            PubSub topicSub,
            DataBaseUpdater dataUpdater
        )
        {
            _gameLoader = gameLoader;
            _viewPub = viewPub;
            _dataUpdater = dataUpdater;

            // Start topics of either game kind enable the delay and the matching end topics
            // release it, so a parked jump fires as the round ends.
            _disposables = new CompositeDisposable(

                topicSub.Subscribe<StartServerGameTopic>(SetNeedDelayGameJump),
                topicSub.Subscribe<EndServerGameTopic>(AllowGameJump),

                topicSub.Subscribe<StartLocalGameTopic>(SetNeedDelayGameJump),
                topicSub.Subscribe<EndLocalGameTopic>(AllowGameJump),

                topicSub.Subscribe<ExitGameServerTopic>(ReceiveExitGameServerTopic)
            );
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        public override async Task<GameHyperlink> OpenAsync(GameHyperlink hyperlink)
        {
            string gameSign = GameSigns.GetGameSign(hyperlink.gameType);
            string gameName = GameConfig.Instance().GetConfig(gameSign)?.ShortGameName ?? hyperlink.gameType.ToString();

            string hyperlinkStr = gameName + hyperlink.serverName;

            TGameServerBase server = null;
            if (BaseGame.IsServerGame(hyperlink.gameType))
            {
                server = (await _dataUpdater.GetOrSyncGameServers(hyperlink.gameType).ToTask()).FirstOrDefault(
                    s => s.m_ServerName == hyperlink.serverName);
                // Names must match exactly; when nothing matches, the user gets a failure notice
                // and null is returned before any jump state changes.
                if (server == null)
                {
                    await _viewPub.Publish(new TextHyperlinkView.Model("找不到" + hyperlinkStr + " 传送失败"));
                    return null;
                }
            }

            // Already in the requested server game, so there is nothing to do; local game types
            // never stop here.
            if (HyperlinkMatcher.IsMatch(App.database, hyperlink) && BaseGame.IsServerGame(hyperlink.gameType))
            {
                await _viewPub.Publish(new TextHyperlinkView.Model("已在" + hyperlinkStr + "中，无需传送"));
                return null;
            }

            // Recorded before waiting, so IsJumping reads true and the checks after the wait can
            // detect a newer request.
            CurrentJumpGameEvent = new JumpGameEvent(hyperlink, DoStatus.Todo, gameName);

            await _viewPub.Publish(
                new TextHyperlinkView.Model(
                    _needDelayGameJump ? "本局结束后传送您到" : "即将传送您到",
                    hyperlinkStr ?? ""));

            if (_needDelayGameJump)
            {
                // Cancelling a previous waiter makes its await throw TaskCanceledException, caught
                // below as OperationCanceledException, so that older call returns null.
                _delayTaskSource?.SetCanceled();
                _delayTaskSource = new TaskCompletionSource<Unit>();
                try
                {
                    await _delayTaskSource.Task;
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
            }

            if (CurrentJumpGameEvent.GameHyperlink != hyperlink
                || CurrentJumpGameEvent.Status != DoStatus.Todo)
            {
                return null;
            }

            if (BaseGame.IsServerGame(hyperlink.gameType))
            {
                _gameLoader.EnterSererGame(gameSign, server, RoomType.NORMAL);
            }
            else
            {
                var scenetype = SceneType.Null;
                // Only XiaoXiaoLe and JiBuQi map to scenes; any other local type enters
                // SceneType.Null.
                switch (hyperlink.gameType)
                {
                    case ServerGameType.XiaoXiaoLe:
                        scenetype = SceneType.XiaoXiaoLe;
                        break;
                    case ServerGameType.JiBuQi:
                        scenetype = SceneType.JiBuQi;
                        break;
                }

                _gameLoader.EnterLocalGame(scenetype);
            }

            // Done is recorded only if no newer request replaced the event in the meantime.
            if (CurrentJumpGameEvent.GameHyperlink == hyperlink)
            {
                CurrentJumpGameEvent = new JumpGameEvent(hyperlink, DoStatus.Done, gameName);
            }

            return hyperlink;
        }

        private void SetNeedDelayGameJump()
        {
            _needDelayGameJump = true;
        }

        private void AllowGameJump()
        {
            _needDelayGameJump = false;
            // Lets the parked OpenAsync continue to the entry step, then clears the source so
            // IsWaitingJump turns false.
            _delayTaskSource?.SetResult(Unit.Default);
            _delayTaskSource = null;
        }

        private void ReceiveExitGameServerTopic(ExitGameServerTopic topic)
        {
            // An exit that will reconnect keeps the delay; any other exit releases it like an
            // end-of-round topic.
            if (topic.NeedReconnectGameServer)
            {
                return;
            }

            AllowGameJump();
        }
    }
}
