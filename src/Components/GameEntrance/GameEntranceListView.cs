/*
 * Displays the game logo strip and a paged list of the current game's servers, redrawing the
 * visible page once a second so expired servers drop out. UpdateView resets the current game and
 * first server index from the model. Logo clicks and drags go through JumpToGame, paging buttons
 * shift the first index by one page, and server clicks hide the list and hand the entry to the
 * model's OnClickServer. Game switches report back through OnSelectGame, at once on a click or
 * after a delay on a drag. DOTween sequences keyed by this view and by the server root are killed
 * before new ones start, so only one of each runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Components.ServerEvent;
using Components.UI;
using Components.UserStoreInfo;
using DG.Tweening;
using Home;
using Microsoft.Scripting.Utils;
using UnityEngine;

namespace Components.GameEntrance
{
    public class GameEntranceListView : ModelingView<GameEntranceListViewModel>
    {
        /// <summary>
        /// Servers shown per page, also the step used when paging.
        /// </summary>
        [SerializeField] private int gameServerCountPerPage = 5;
        [SerializeField] private Transform gameServerRoot;
        [SerializeField] private GameServerView gameServerPrefab;
        [SerializeField] private FlagView lastPage;
        [SerializeField] private FlagView nextPage;
        /// <summary>
        /// Delay after dragging onto a logo before the server list reappears.
        /// </summary>
        [SerializeField] private float dragDelayShowServerSeconds = 0.8f;
        [SerializeField] private Transform gameServerSelectedEffect;
        [SerializeField] private AudioClip audioMove;
        [SerializeField] private AudioClip audioShakeGameAndServer;
        [SerializeField] private AudioClip audioSelectGame;
        [SerializeField] private AudioClip audioSelectServer;
        [SerializeField] private GameLogoListView gameLogoGameObjectView;
        private GameEntranceListViewModel _model;
        private readonly ListView<GameServerView> _serverList = new ListView<GameServerView>();
        private int _currentEntranceIndex;
        /// <summary>
        /// First shown server; -1 tells SetRealIndexOfFirstItem to start from the entrance's
        /// selected server.
        /// </summary>
        private int _currentFirstServerIndex;

        public override Task UpdateView(GameEntranceListViewModel model)
        {
            _model = model;
            if (model.IsShow)
            {
                gameObject.SetActive(true);
                _currentEntranceIndex = model.SelectedEntranceIndex;
                _currentFirstServerIndex = -1;
                SetRealIndexOfFirstItem(0);
                if (model.IsShakeCurrent)
                {
                    // Passing -1 makes the highlight fall back to the selected server, which the
                    // controller has already moved to the highlighted one.
                    RefreshGameServers(true, -1, true);
                    RefreshGameLogos(true);
                }
                else
                {
                    RefreshGameServers(false);
                    RefreshGameLogos(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }

            return Task.CompletedTask;
        }

        private void RefreshGameLogos(bool isShake = false)
        {
            var allData = _model.Entrances.Select(e => new GameLogoListView.Data { GameType = e.GameType }).ToArray();
            gameLogoGameObjectView.UpdateModel(new GameLogoListView.Model
            {
                AllData = allData,
                SelectedData = allData[_currentEntranceIndex],
                TriggerAnim = isShake,
                OnClickItem = OnClickGame,
                OnDragToItem = OnDragToGame,
            });
            if (isShake)
            {
                App.audioPlayer.PlayOneShot(audioShakeGameAndServer);
            }
        }

        private void OnClickGame(GameLogoListView.Data data)
        {
            App.audioPlayer.PlayOneShot(audioSelectGame);

            var game = data.GameType;
            var index = _model.Entrances.FindIndex(e => e.GameType == game);
            var go = gameServerRoot.gameObject;
            // Clicking the game already shown while its server list is open collapses the list
            // instead of reloading it.
            if (_currentEntranceIndex == index && go.activeSelf)
            {
                go.SetActive(false);
                return;
            }

            JumpToGame(index, true);
            GAImportHome.ClickEntranceGame(App.database.isInHome,game);
        }

        private void OnDragToGame(GameLogoListView.Data data)
        {
            App.audioPlayer.PlayOneShot(audioMove);

            var game = data.GameType;
            var index = _model.Entrances.FindIndex(e => e.GameType == game);
            JumpToGame(index, false);
        }

        private void JumpToGame(int newEntranceIndex, bool isClick)
        {
            _currentEntranceIndex = newEntranceIndex;
            _currentFirstServerIndex = -1;
            SetRealIndexOfFirstItem(0);
            RefreshGameServers(true);
            
            var go = gameServerRoot.gameObject;
            // Kills a pending delayed show from an earlier drag, so a quick run of drags reveals
            // the list only once, after the last delay.
            DOTween.Kill(go);
            go.SetActive(false);
            if (isClick)
            {
                go.SetActive(true);
                _model.OnSelectGame(_model.Entrances[_currentEntranceIndex].GameType);
            }
            else
            {
                DOTween.Sequence()
                    .SetId(go)
                    .AppendInterval(dragDelayShowServerSeconds)
                    .AppendCallback(() =>
                    {
                        go.SetActive(true);
                        _model.OnSelectGame(_model.Entrances[_currentEntranceIndex].GameType);
                    });
            }
        }

        /// <summary>
        /// E.g. 12 servers, selected 7, 5 per page: the first index starts at 7, next gives 12
        /// clamped to 11, and previous from 7 gives 2, then -3 clamped to 0. Pages start at the
        /// selected server, not at multiples of the page size.
        /// </summary>
        private void SetRealIndexOfFirstItem(int pageOffset)
        {
            var entrance = _model.Entrances[_currentEntranceIndex];
            var firstIndex = _currentFirstServerIndex;
            if (firstIndex < 0)
            {
                firstIndex = entrance.SelectedServerIndex;
            }
            var pageItemCount = gameServerCountPerPage;
            firstIndex += pageOffset * pageItemCount;
            var index = entrance.Servers.Count - 1;
            firstIndex = Math.Max(0, Math.Min(firstIndex, index));
            _currentFirstServerIndex = firstIndex;
        }

        /// <summary>
        /// Redraws at once and then every second with no end, until the next call kills the
        /// sequence by its id; the repeated redraws never shake.
        /// </summary>
        private void RefreshGameServers(bool isShow, int highlightIndex = -1, bool isShake = false)
        {
            DOTween.Kill(this);
            gameServerRoot.gameObject.SetActive(isShow);

            if (!isShow)
            {
                return;
            }

            RefreshGameServersView(highlightIndex, isShake);
            DOTween.Sequence().SetId(this)
                .AppendInterval(1)
                .AppendCallback(() => RefreshGameServersView(highlightIndex))
                .SetLoops(-1);
        }

        private void RefreshGameServersView(int highlightIndex, bool isShake = false)
        {
            var entrance = _model.Entrances[_currentEntranceIndex];
            if (highlightIndex == -1)
            {
                highlightIndex = entrance.SelectedServerIndex;
            }
            var now = App.database.NowMsInPropSvr;
            var servers = entrance.Servers.Where(s => ExtendUserItem.IsNotExpired(s.ExpiredAt, now)).ToArray();
            // When a server has expired, the filtered indices no longer match the Servers indices,
            // so the first index is kept within the filtered list. The highlight index still refers to Servers.
            if (entrance.Servers.Count != servers.Length)
            {
                _currentFirstServerIndex = Math.Max(0, Math.Min(_currentFirstServerIndex, servers.Length - 1));
            }
            // E.g. 7 live servers, first index 5 and 5 per page give 2 visible items.
            var count = Math.Min(gameServerCountPerPage, servers.Length - _currentFirstServerIndex);
            // Hidden first and shown again only if the highlighted server is on this page.
            gameServerSelectedEffect.gameObject.SetActive(false);
            _serverList.Update((v, i) =>
            {
                var index = i + _currentFirstServerIndex;
                var data = servers[index];
                // The highlight is matched by position in the unfiltered Servers list.
                var isHighlight = entrance.Servers.FindIndex(s => s == data) == highlightIndex;
                // Only the highlighted server shakes, and only when shaking was requested.
                v.UpdateServer(data, OnClickGameServer, isHighlight & isShake);
                if (isHighlight)
                {
                    ShowGameServerSelected(v);
                }
            }, count, CreateGameServerView);
            // Each page button moves the first index one page from its current value and restarts
            // the redraw loop.
            lastPage.Show(_currentFirstServerIndex > 0).SetSingleListener(() =>
            {
                App.audioPlayer.PlayOneShot(audioSelectGame);
                SetRealIndexOfFirstItem(-1);
                RefreshGameServers(true);
            });
            // Next is shown only while servers remain beyond this page.
            nextPage.Show(_currentFirstServerIndex + count < servers.Length).SetSingleListener(() =>
            {
                App.audioPlayer.PlayOneShot(audioSelectGame);
                SetRealIndexOfFirstItem(1);
                RefreshGameServers(true);
            });
        }

        private GameServerView CreateGameServerView()
        {
            return Instantiate(gameServerPrefab, gameServerRoot);
        }

        private void OnClickGameServer(GameServerView view)
        {
            var server = view.Data;
            var index = _model.Entrances[_currentEntranceIndex].Servers.FindIndex(s => s == server);
            // Hides the list and stops the redraw loop before the model decides what the click
            // does.
            RefreshGameServers(false, index);
            App.audioPlayer.PlayOneShot(audioSelectServer);
            _model.OnClickServer(server);
            GAImportHome.ClickEntranceServer(App.database.isInHome, server.ServerData.type, server.ServerData.betCount);
        }

        private void ShowGameServerSelected(GameServerView view)
        {
            // The single shared effect moves under the chosen view and is switched off then on so
            // it is re-enabled there.
            gameServerSelectedEffect.SetParent(view.SelectedRoot, false);
            gameServerSelectedEffect.gameObject.SetActive(false);
            gameServerSelectedEffect.gameObject.SetActive(true);
        }
    }
}
