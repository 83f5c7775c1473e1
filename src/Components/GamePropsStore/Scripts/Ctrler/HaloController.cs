/*
 * Builds halo list models from a user's prop info and pushes them to the view, both for seats in a
 * game and for the local user outside one. Every builder funnels through the private
 * BuildHaloListModel, which takes the valid halo items newest first by CreatedMs and maps each one
 * with a delegate from the caller. After Init, the instance reacts to login entrance. A user
 * change or first entrance replaces the UserPropInfoEvent subscription for that username. Each
 * matching event rebuilds the list, marking as new any halo missing from _cachedInfo, the shared
 * baseline that every out-of-game push resets and every event replaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.GameModel;
using Components.Prop.View;
using Components.UserStoreInfo;
using GameBase;
using Nornerio.Bamboo.Common.Bridge;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UniRx;

namespace Components.GamePropsStore.Scripts.Ctrler
{
    // 每一次角色信息更新时，使用更新后的最新的数据调用
    public class HaloController : SubCtrler
    {
        private IDisposable propUseWatcher;
        private UserPropInfo _cachedInfo;
        
        // 游戏内使用
        public static IEnumerable<HaloListModel> BuildHaloListModelInGame(UserPropInfo[] infos, RoomCommDataBase RoomData)
        {
            // This is an iterator, so nothing is built until the caller enumerates it. It yields
            // one model per info in input order, and index holds the seat type of that user's
            // seat, cast to int.
            foreach (var info in infos)
            {
                var model = BuildHaloListModel(info, true, RoomData.serverInfo.m_ServerName,
                    (i) => BuildHaloModel(i, true, false));
                model.index = (int)RoomData.SeatIndexToSeatType(RoomData.getSeatIdx(info.userName));
                yield return model;
            }
        }
        
        // 游戏外使用
        public static HaloListModel BuildHaloListModel(UserPropInfo info, Components.DataCenter.UserScene userScene, UserHaloItemSeed appendedHalo = null)
        {
            var isGame = userScene.IsInGame;
            var ret = BuildHaloListModel(info, isGame, userScene.ServerGameName,
                (i) => BuildHaloModel(i, isGame, false));
            // An extra halo, when given, is appended after the stored ones, always flagged new and
            // given a fixed expiredTime instead of one read from an item.
            if (appendedHalo != null)
            {
                var appendedHaloModel = new HaloModel(appendedHalo)
                {
                    expiredTime = 1687979218996L,
                    isNew = true
                };
                ret.datas = ret.datas.Append(appendedHaloModel).ToArray();
            }
            return ret;
        }

        private static HaloListModel BuildHaloListModel(UserPropInfo info, bool isGame, string betName, System.Func<UserItem, HaloModel> haloModelBuilder)
        {
            return new HaloListModel()
            {
                datas = info.GetValidHaloItems(App.database)
                    .OrderByDescending(i => i.CreatedMs)
                    .Select(haloModelBuilder)
                    .ToArray(),
                isShow = true
            };
        }

        private static HaloModel BuildHaloModel(UserItem haloData, bool inGame, bool isNew)
        {
            return new HaloModel((UserHaloItemSeed)haloData.Seed)
            {
                isNew = isNew,
                expiredTime = haloData.GetExpireTime(),
            };
        }
        
        public HaloController Init()
        {
            Common.AppController.Instance.onLoginEntrance += OnLoginEntrance;
            return this;
        }

        private bool IsInGame => SceneLoader.Instance.NowSceneName == SceneType.RoomScene;

        private string CurrentBetName
        {
            get
            {
                if (!IsInGame) return string.Empty;
                return Common.AppController.Instance.JoinServerInfo.m_ServerName;
            }
        }

        private void OnLoginEntrance(bool isChangeUser, bool firstLoginEntrance)
        {
            // Only a user change or the first entrance rebinds the event stream, and other
            // entrances just republish. The old subscription is disposed first so events for a
            // previous user stop arriving.
            if (isChangeUser || firstLoginEntrance)
            {
                propUseWatcher?.Dispose();
                var userName = App.database.CurrentUsername;
                // The username is captured once here, so events for any other user are filtered
                // out until the next rebind.
                propUseWatcher = App.dataUpdater.UserPropInfoEvent
                    .Where(ev => ev.userName == userName)
                    .Subscribe(PushModelWithNewCheck);
                _cachedInfo = App.database.UserInfo;
            }
            PushModelOutOfGame();
        }

        private bool IsSameHaloItem(UserItem x, UserItem y)
        {
            // Two items match only when both seeds are halo seeds and CreatedMs, Name and Id all
            // agree, so a non-halo seed never matches.
            return x.CreatedMs == y.CreatedMs
                   && x.Seed is UserHaloItemSeed haloX && y.Seed is UserHaloItemSeed haloY
                   && haloX.Name == haloY.Name
                   && haloX.Id == haloY.Id;
        }
        
        private void PushModelWithNewCheck(UserPropInfo info)
        {
            // With no cached info, curInfos is null, the ?? false makes the lookup false, and
            // every halo is flagged new. With cached items A and B, an event carrying A, B and C
            // marks only C new.
            var curInfos = _cachedInfo?.GetValidHaloItems();
            var model =
                BuildHaloListModel(info, IsInGame, CurrentBetName,
                    item => BuildHaloModel(item, IsInGame, !(curInfos?.Any(cached => IsSameHaloItem(cached, item)) ?? false)));
            PushToViewNoBlocking(model);
            // The cache advances only after the push, so the next event is compared against this
            // one.
            _cachedInfo = info;
        }

        private void PushModelOutOfGame()
        {
            // Resets the baseline to the database copy, so the next event's new-flags are computed
            // against it.
            _cachedInfo = App.database.UserInfo;
            var model = BuildHaloListModel(_cachedInfo, false, string.Empty,
                (i) => BuildHaloModel(i, false, false));
            PushToViewNoBlocking(model);
        }
    }
}
