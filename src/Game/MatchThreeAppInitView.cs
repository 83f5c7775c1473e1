/*
 * Hosts the match-three game inside its Unity scene. Awake builds and initialises a MatchThreeApp
 * on the shared view-model pub/sub, Update feeds it the frame time, Start launches it with a close
 * callback and the current audio switches, and OnDestroy disposes it. Events from the scene hub
 * are handled here: score updates are cached in _gameScore, game over uploads that score, each
 * round's out data is sent to the server as an EDN event, and button clicks are reported through
 * GAImportMatch3. The start and end of a local game are announced by publishing
 * StartLocalGameTopic and EndLocalGameTopic on App.Topics.
 */
using System;
using System.Threading.Tasks;
using Components;
using Components.EventHubSystem;
using Components.Game.MatchThree;
using Components.Game.MatchThree.LevelData;
using Components.MatchThreeHome.View;
using Components.ServerEvent;
using GameBase.Http;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using NORNERIOMatchThree.Runtime.Components.Game.MatchThree.OutData;
using UnityEngine;
using EdnHelper = Nornerio.Bamboo.Prop.Data.EdnHelper;
using Keyword = Components.ServerEvent.Keyword;
using DataCenter = Components.DataCenter;

namespace Game
{
    public class MatchThreeAppInitView : MonoBehaviour, IEventListenerInScene
    {
        /// <summary>
        /// Created in Awake and disposed in OnDestroy. Unity runs Awake before Start, so StartApp
        /// always sees an initialised app.
        /// </summary>
        private MatchThreeApp app;
        /// <summary>
        /// Holds the latest score reported by GameScore events. It is replaced with a fresh
        /// GameScore when a game starts and is read by UploadGameScore on game over.
        /// </summary>
        private GameScore _gameScore;

        public void Awake()
        {
            Common.CutScene.Hide();
            app = new MatchThreeApp(App.viewModelPubsub, null);
            app.Init();
            // Records the match-three scene and game type as the user's current scene in the
            // shared data updater.
            App.dataUpdater.UpdateNowSceneData(new DataCenter.UserScene
                {SceneType = SceneType.XiaoXiaoLe, GameType = Common.GameType.XIAOXIAOLE});
        }

        private void Update()
        {
            // Drives the game each frame by publishing the elapsed frame time on the same pub/sub
            // the app was built with.
            App.viewModelPubsub.Publish(new MatchThreeUpdate(Time.deltaTime));
        }

        private void OnDestroy()
        {
            app.Dispose();
        }

        public void Start()
        {
            // The audio entries are a snapshot of the background and sound switches at launch.
            // Later toggles arrive as AudioGroupOnData and are applied by SyncAudioConfig.
            app.StartApp(new MatchThreeConfig
            {
                CloseGameCallback = () =>
                {
                    // While a hyperlink jump is pending or running, closing does nothing and
                    // leaves scene navigation to the jump.
                    if (App.GameHyperlinkOpener.IsWaitingJump) return;
                    if (App.GameHyperlinkOpener.IsJumping) return;
                    // Ends the local game before loading Home, so listeners of EndLocalGameTopic
                    // see the game finish before the scene changes.
                    AllowGameJump();
                    SceneLoader.Instance.Load(SceneType.Home, false);
                },
                AudioConfigs = new[]
                {
                    new Components.Audio.AudioGroupOnData(Components.Audio.AudioGroupType.Background,
                        App.audioPlayer.IsAudioGroupOn(Components.Audio.AudioGroupType.Background)),
                    new Components.Audio.AudioGroupOnData(Components.Audio.AudioGroupType.Sound,
                        App.audioPlayer.IsAudioGroupOn(Components.Audio.AudioGroupType.Sound))
                }
            });
        }

        public void RegisterEventHub(IEventHubForScene hub)
        {
            hub.Register<GameScore>(UpdateGameScore);
            hub.Register<GameStart>(OnStartGame);
            hub.Register<GameOver>(OnGameOver);
            hub.Register<GameSettlementOver>(OnGameSettlementOver);
            // Audio toggles are applied synchronously, and the handler completes at once.
            hub.Register<Components.Audio.AudioGroupOnData>(data => { SyncAudioConfig(data); return Task.CompletedTask; });
            hub.Register<Components.Game.MatchThree.View.UserInput.ClickReturnEvent>(OnClickReturn);
            hub.Register<Components.Game.MatchThree.View.UserInput.ClickRestartEvent>(OnClickRestart);
            hub.Register<ClickCloseGameEvent>(OnClickCloseGame);
            hub.Register<ClickGameEvent>(OnClickGame);
            hub.Register<MatchThreeOutData>(OnMatchThreeOutData);
        }

        private Task OnMatchThreeOutData(MatchThreeOutData arg)
        {
            // Each field of the out data becomes an EDN keyword and integer pair inside a
            // MatchThreeEvent message.
            var msg = ClientSendEventComm.SendEvent(Tuple.Create(Keyword.Type, Keyword.Action.MatchThreeEvent),
                Tuple.Create(EdnHelper.ParseKw("last-score"), Robertluo.Edn.NewEInteger(arg.LastScore)),
                Tuple.Create(EdnHelper.ParseKw("now-score"), Robertluo.Edn.NewEInteger(arg.NowScore)),
                Tuple.Create(EdnHelper.ParseKw("match-count"), Robertluo.Edn.NewEInteger(arg.MatchCount)),
                Tuple.Create(EdnHelper.ParseKw("match-hits"), Robertluo.Edn.NewEInteger(arg.MatchHits)),
                Tuple.Create(EdnHelper.ParseKw("remain-time-count"), Robertluo.Edn.NewEInteger(arg.RemainTimeCount)),
                Tuple.Create(EdnHelper.ParseKw("total-time-count"), Robertluo.Edn.NewEInteger(arg.TotalTimeCount)));
            // The message is sent with ForceRun and not awaited, so the handler returns an already
            // completed task.
            ObservableHttp.ForceRun(msg);
            return Task.CompletedTask;
        }

        private Task OnClickGame(ClickGameEvent arg)
        {
            GAImportMatch3.StartGameBtn();
            return Task.CompletedTask;
        }

        private Task OnClickCloseGame(ClickCloseGameEvent arg)
        {
            GAImportMatch3.CloseGameBtn();
            return Task.CompletedTask;
        }

        private Task OnClickRestart(Components.Game.MatchThree.View.UserInput.ClickRestartEvent arg)
        {
            GAImportMatch3.RestartBtn();
            return Task.CompletedTask;
        }

        private Task OnClickReturn(Components.Game.MatchThree.View.UserInput.ClickReturnEvent arg)
        {
            GAImportMatch3.ReturnBtnToStartPage();
            // Returning to the start page ends the local game, the same as settlement and closing
            // do.
            AllowGameJump();
            return Task.CompletedTask;
        }

        private Task OnGameSettlementOver(GameSettlementOver arg)
        {
            AllowGameJump();
            return Task.CompletedTask;
        }

        private void SyncAudioConfig(Components.Audio.AudioGroupOnData data)
        {
            App.audioPlayer.SetAudioGroupOn(data.AudioGroupType, data.IsOn);
        }

        private Task UpdateGameScore(GameScore gameScore)
        {
            _gameScore = gameScore;
            return Task.CompletedTask;
        }

        private Task OnStartGame(GameStart arg)
        {
            _gameScore = new GameScore();
            // Pairs with AllowGameJump, which publishes EndLocalGameTopic on return, settlement or
            // close.
            App.Topics.Publish(new StartLocalGameTopic());
            return Task.CompletedTask;
        }

        private Task OnGameOver(GameOver gameOver)
        {
            UploadGameScore();
            return Task.CompletedTask;
        }

        private GameStoredItem GetHighestScore()
        {
            // Looks up the current user's stored match-three record. When no record exists, a new
            // item with only the game type set is used, so callers never get null.
            var result = App.database.GetHighestGameScore(App.database.CurrentUsername, ServerGameType.XiaoXiaoLe);
            if (result == null)
            {
                result = new GameStoredItem {gameType = ServerGameType.XiaoXiaoLe};
            }

            return result;
        }

        private void UploadGameScore()
        {
            var gameScore = GetHighestScore();
            // The record's score is set to this round's Scores, and the whole item is sent for the
            // current user.
            gameScore.score = _gameScore.Scores;
            ObservableHttp.ForceRun(App.dataUpdater.UpdateGameScore(App.database.CurrentUsername, gameScore));
        }

        private void AllowGameJump()
        {
            App.Topics.Publish(new EndLocalGameTopic());
        }

        [Cheers.ClickMe]
        private void TestGetHighestScore()
        {
            GetHighestScore();
        }
    }
}
