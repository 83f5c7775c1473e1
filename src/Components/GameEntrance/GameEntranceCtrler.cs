/*
 * Builds the game entrance list from the user's valid game rights and pushes it, along with
 * help-button and title models, to the views, hiding them when a home or room scene unloads.
 * Rights become per-server entries, entries without a matching server config are dropped, the rest
 * are grouped by game type, and servers are ordered by bet count within a game while games are
 * ordered by last enter time. The _needShow flag and the stored same-server handler let
 * ShowGameRightRewardView reopen the list with a newly unlocked game highlighted. Init starts the
 * scene-unload hiding and Dispose ends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Microsoft.Scripting.Utils;
using UnityEngine;
using UniRx;
using Components.BatchTask;
using Components.DataCenter;
using Components.Prop;
using Components.UserStoreInfo;

namespace Components.GameEntrance
{
    public class GameEntranceCtrler : SubCtrler
    {
        /// <summary>
        /// Set by ShowGameEntranceListView and cleared only by the public hide; an empty list hides
        /// the views through the inner hide without clearing it, so a later reward can still reopen
        /// the list.
        /// </summary>
        private bool _needShow;
        /// <summary>
        /// Handler from the last show call, passed again when the list is reopened after a reward.
        /// </summary>
        private Action _currentOnClickSameServerHandle;
        
        public GameEntranceCtrler Init(SceneLoader sceneLoader)
        {
            // Kept so Dispose can end the subscription; returning this lets creation and Init
            // chain.
            sceneLoadEvent = sceneLoader.OnSceneUnload.Subscribe(OnSceneUnLoad);
            return this;
        }

        private static readonly SceneType[] showScenes = { SceneType.Home, SceneType.RoomScene };
        
        private void OnSceneUnLoad(SceneType sceneType)
        {
            // Only unloading a home or room scene hides the list; other scene unloads leave it as
            // it is.
            if (showScenes.Contains(sceneType))
            {
                HideGameEntranceListView();
            }
        }

        private IDisposable sceneLoadEvent;
        public void Dispose()
        {
            sceneLoadEvent?.Dispose();
        }

        /// <summary>
        /// Position of the last logged-on server for this game in the bet-ordered list; when none
        /// matches, FindIndex gives -1 and Math.Max turns it into 0, so the first server is
        /// selected.
        /// </summary>
        private int GetIndex(ServerGameType game, List<GameServerViewModel> list)
        {
            var gameSign = GameSigns.GetGameSign(game);
            var serverName = PlayerArchiveMgr.instance().GetLastLogonServer(App.database.CurrentUsername, gameSign);
            var i = list.FindIndex(s => s.ServerData.name == serverName);
            return Math.Max(0, i);
        }

        /// <summary>
        /// Last time the current user entered this game, used as the sort key that puts the most
        /// recently played game first.
        /// </summary>
        private long GetTimes(ServerGameType game)
        {
            var gameSign = GameSigns.GetGameSign(game);
            return PlayerArchiveHelper.instance().GetLastEnterGameTime(App.database.CurrentUsername, gameSign);
        }

        private IEnumerable<GameEntranceViewModel> BuildGameEntranceViewModel(GlobalDataCenter database)
        {
            var models = App.database.UserInfo.GetValidGameRights(database, true)
                .Select(item =>
                {
                    // Each right becomes one server entry; ServerData stays null when the indexed
                    // server list is null or has no server with the linked name, and the Where
                    // below drops such entries.
                    var game = item.ToGameHyperlink();
                    var vm = new GameServerViewModel
                    {
                        ExpiredAt = item.GetExpireTime(),
                        ServerData = database.GameServers[game.gameType]?.FirstOrDefault(s => s.name == game.serverName),
                    };
                    return vm;
                })
                .Where(vm => vm.ServerData != null)
                .GroupBy(
                    s => s.ServerData.type,
                    (gameType, servers) =>
                    {
                        // Lower bet counts come first, e.g. bets 100, 10, 50 become 10, 50, 100,
                        // and the selected index refers to this order.
                        var serversList = servers.OrderBy(s => s.ServerData.betCount).ToList();
                        var selectedIndex = GetIndex(gameType, serversList);
                        return new GameEntranceViewModel
                        {
                            GameType = gameType,
                            Servers = serversList,
                            SelectedServerIndex = selectedIndex,
                        };
                    })
                .OrderByDescending(s => GetTimes(s.GameType));
            return models;
        }

        /// <summary>
        /// Rebuilds the entries on every call, picks the starting game and server, and pushes the
        /// list model; any exception is logged and not rethrown.
        /// </summary>
        public void ShowGameEntranceListView(Action OnClickSameServerHandle = null, GameHyperlink highlightGame = null)
        {
            try
            {
                _needShow = true;
                _currentOnClickSameServerHandle = OnClickSameServerHandle;
                var entrances = BuildGameEntranceViewModel(App.database).ToArray();
                if (entrances.Length == 0)
                {
                    // With no playable game the views are hidden but _needShow stays true.
                    InnerHideGameEntranceListView();
                    return;
                }

                // Defaults to the first entry, which is the most recently played game.
                var loadingIndex = 0;
                GameServerViewModel currentData = null;
                if (OnClickSameServerHandle != null)
                {
                    // With a same-server handler, the currently joined server's game becomes the
                    // starting game, and its entry is matched by host and port so a click on it
                    // calls the handler instead of entering the game again.
                    var currentServer = AppController.Instance.JoinServerInfo.rawData;
                    var findGameEntranceIndex = entrances.FindIndex(e => e.GameType == currentServer?.type);
                    if (findGameEntranceIndex >= 0)
                    {
                        loadingIndex = findGameEntranceIndex;
                        currentData = entrances[loadingIndex].Servers.FirstOrDefault(s => s.ServerData.host == currentServer.host && s.ServerData.port == currentServer?.port);
                    }
                }

                var isTriggerShake = false;
                // A highlight overrides the joined-server choice only when both its game type and
                // server name are found; it also moves that game's selected server and asks the
                // view to shake it.
                if (highlightGame != null)
                {
                    var findIndex = entrances.FindIndex(e => e.GameType == highlightGame.gameType);
                    if (findIndex >= 0)
                    {
                        var entrance = entrances[findIndex];
                        var findGame = entrance.Servers.FindIndex(s => s.ServerData.name == highlightGame.serverName);
                        if (findGame >= 0)
                        {
                            entrance.SelectedServerIndex = findGame;
                            loadingIndex = findIndex;
                            isTriggerShake = true;
                        }
                    }
                }
                
                // Help and title views follow the starting game; later game switches reach
                // RefreshGameHelpInfos through OnSelectGame.
                RefreshGameHelpInfos(entrances[loadingIndex].GameType);
                PushToView(new GameEntranceListViewModel
                {
                    IsShow = true,
                    Entrances = entrances,
                    SelectedEntranceIndex = loadingIndex,
                    IsShakeCurrent = isTriggerShake,
                    OnSelectGame = RefreshGameHelpInfos,
                    OnClickServer = data =>
                    {
                        // Reference comparison, so only the entry found above matches; currentData
                        // stays null when no handler was given or no server matched.
                        if (OnClickSameServerHandle != null && currentData == data)
                        {
                            OnClickSameServerHandle();
                        }
                        else
                        {
                            App.GameLoader.EnterSererGame(data.ServerData, RoomType.NORMAL);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// On iOS the help button is always hidden; elsewhere it shows only when the config is a
        /// ConfigItem with a non-empty help URL.
        /// </summary>
        private void RefreshGameHelpInfos(ServerGameType game)
        {
            var gameSign = GameSigns.GetGameSign(game);
            var cfg = Configs.GetGameConfig(gameSign);
            if (FeatureConfig.IsIOS)
            {
                PushToView(new Home3D.GameHelpButtonView.Model
                {
                    isShow = false,
                });
            }
            else
            {
                PushToView(new Home3D.GameHelpButtonView.Model
                {
                    isShow = !string.IsNullOrEmpty((cfg as Common.GameConfig.ConfigItem)?.HelpUrl),
                    onClick = () => Components.Browser.BrowserHelper.OpenURL((cfg as Common.GameConfig.ConfigItem).HelpUrl, "", "返回游戏", null),
                });
            }
            PushToView(new Home3D.GameTitleVersionView.Model
            {
                cfg = cfg
            });
        }

        /// <summary>
        /// Clearing _needShow keeps a later reward view from reopening the list.
        /// </summary>
        public void HideGameEntranceListView()
        {
            _needShow = false;
            InnerHideGameEntranceListView();
        }

        private void InnerHideGameEntranceListView()
        {
            PushToView(new GameEntranceListViewModel() { IsShow = false });
            PushToView(new Home3D.GameHelpButtonView.Model
            {
                isShow = false,
            });
            PushToView(new Home3D.GameTitleVersionView.Model
            {
                cfg = null
            });
        }

        /// <summary>
        /// Rights valid in newInfo but absent from oldInfo, compared as hyperlinks through a set,
        /// in newInfo's order.
        /// </summary>
        public List<GameHyperlink> GetUnlockGameRight(UserPropInfo oldInfo, UserPropInfo newInfo)
        {
            var oldRightCollection = new HashSet<GameHyperlink>(oldInfo.GetValidGameRights(App.database, false).Select(r => r.ToGameHyperlink()));
            var unlockRights = new List<GameHyperlink>();
            foreach (var right in newInfo.GetValidGameRights(App.database, false))
            {
                var game = right.ToGameHyperlink();
                if (!oldRightCollection.Contains(game))
                {
                    unlockRights.Add(game);
                }
            }

            return unlockRights;
        }
        
        /// <summary>
        /// Shows unlocked rights first, then renewed ones; e.g. rewards A and B where only B is new
        /// give B, A with HasUnlock true.
        /// </summary>
        public async void ShowGameRightRewardView(PropUseEffect useEffect)
        {
            // Only rewards stored directly contribute game rights; when there are none, no view is
            // shown.
            var rights = useEffect.FinalRewards.Where(r => r.IsDirectStore())
                .SelectMany(r => r.GetGameRightSeeds())
                .Select(r => r.ToGameHyperlink());

            if (!rights.Any())
            {
                return;
            }

            var unlockRights = GetUnlockGameRight(useEffect.OldUserPropInfo, useEffect.NewUserPropInfo);
            var hasUnlock = unlockRights.Count > 0;

            
            // Renewed rights are the rewarded ones minus those just unlocked, and the set also
            // collapses duplicate rewards.
            var renewRightCollection = new HashSet<GameHyperlink>(rights);
            foreach (var r in unlockRights)
            {
                renewRightCollection.Remove(r);
            }
            var games = unlockRights.Concat(renewRightCollection).ToArray();
            
            await PushToViewNoBlocking(new GameRightRewardViewModel
            {
                HasUnlock = hasUnlock,
                Games = games,
            });

            // After the awaited push, the list is reopened only if it was showing, highlighting
            // the first unlocked game or nothing when none was unlocked.
            if (_needShow)
            {
                ShowGameEntranceListView(_currentOnClickSameServerHandle, unlockRights.FirstOrDefault());
            }
        }
    }
}
