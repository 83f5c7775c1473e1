/*
 * Chooses whose host-room items to show and pushes the resulting view models.
 * HostRoomViewController.SetHostView picks one user among those with valid items and pushes a tip
 * model, the room model and a tap model, in that order. SetMyRoomView fetches the current user's
 * info and pushes only the room model. HostRoomView turns a room model into item seeds and hands
 * them to its optional table, theme and countdown timer views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Prop;
using Components.Prop.View;
using Components.User;
using Components.UserStoreInfo;
using Common;
using Components;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Home;
using UniRx;
using UnityEngine;
using Cheers;
using TypeUtility = global::TypeUtility;
using GameBase;
using Components.CountDown;
using Components.Attributes;
using Nornerio.Bamboo.Prop;

namespace Components.RoomStoredItems
{
    public class HostRoomView : ModelingViewInTime<HostRoomViewModel>
    {
        [AllowNone]
        public PropStoredView table;
        [AllowNone]
        public PropStoredView theme;
        [AllowNone]
        public CountdownTimerPropStoredView countdownTimer;
        /// <summary>
        /// When set, Awake fills this view with the current user's own room instead of waiting for
        /// a pushed model.
        /// </summary>
        public bool selfInit;
        protected override void UpdateModel(HostRoomViewModel model, ref float timeTaken)
        {
            var itemSeeds = model.itemDatas.Select(i => i.Seed).ToArray();
            if (table != null)
            {
                table.UpdateViews(itemSeeds);
            }
            if (theme != null)
            {
                theme.UpdateViews(itemSeeds);
            }
            if (countdownTimer != null)
            {
                // Only the first countdown-timer seed is used, or the default when no seed
                // matches.
                var timeSeed = itemSeeds.WhereSeedTypeOf<UserSimpleItemSeed>(StoredItemType.CountdownTimerProp).FirstOrDefault();
                countdownTimer.UpdateViews((timeSeed));
            }

        }

        void Awake()
        {
            if (!selfInit)
            {
                return;
            }
            HostRoomViewController.SetMyRoomView((model) =>
            {
                UpdateModel((HostRoomViewModel)model);
            });
        }

    }


    public static class HostRoomViewController
    {
        static HostTapHandle _hostTapHandle = new HostTapHandle();
        public static bool CanShowHostView()
        {
            return !AppController.Instance.IsReplay;
        }
        public static void SetHostView(Nornerio.Bamboo.Prop.Data.UserPropInfo[] userInfos,Action<object> PushToView)
        {
            if (userInfos == null)
            {
                return;
            }
            // Each user's valid host items are kept in the same order as userInfos, and indices
            // collects the positions that have at least one item; with no such position nothing is
            // pushed.
            var itemDatas = userInfos.Select(u => u.GetValidHostRoomItems(App.database)).ToArray();
            var indices = new List<int>();
            for (int i = 0; i < itemDatas.Length; i++)
            {
                if (itemDatas[i].Any())
                {
                    indices.Add(i);
                }
            }
            if (indices.Count == 0)
            {
                return;
            }
            var useIdx =  0;
            if(indices.Count == 1)
            {
                useIdx = indices[0];
            }
            else
            {
                // With several candidates, the index comes from the hash of all usernames joined
                // in order, so the same list picks the same host within a run: with indices [0, 2]
                // and a hash of 7, 7 % 2 = 1 selects user 2.
                var idx = Math.Abs( string.Join("",userInfos.Select(info =>info.userName)).GetHashCode());
                useIdx = indices[idx  % indices.Count];
            }
            // Shows the chosen user's nickname and falls back to the username only when the
            // nickname is null.
            PushToView.Invoke(new HostTipViewModel()
            {
                username = userInfos[useIdx].nickName??userInfos[useIdx].userName
            });
            PushToView.Invoke(new HostRoomViewModel(itemDatas[useIdx].ToArray()));
            PushToView.Invoke(new HostRoomTapEventView.Model {
                OnTap = _hostTapHandle.OnTap 
            });
            GAImportProp.ShowHostTable();
            // The change report runs only when the host is another player, and it carries a flag
            // for whether the current user has valid host items of their own.
            if (userInfos[useIdx].userName != App.database.CurrentUsername)
            {
                GAImportProp.ChangeHostTable(App.database.UserInfo.GetValidHostRoomItems(App.database).Any());
            }
             
        }

        public static void SetMyRoomView(Action<object> PushToView)
        {
            if(App.database.CurrentUsername == null)
            {
                return;
            }
            // Pushes a room model even when the user has no valid items, so the views receive an
            // empty list; network errors go to MessageBox.SilentBadNetwork.
            App.dataUpdater.GetOrSyncUserInfo().Subscribe( user =>
            {
                var itemDatas = user.GetValidHostRoomItems(App.database).ToArray();
                if (itemDatas.Any())
                {
                    GAImportProp.ShowMyHostTable();                
                }
                PushToView.Invoke(new HostRoomViewModel(itemDatas.ToArray()));
            }, MessageBox.SilentBadNetwork);
        }
    }

    [EventQueueMessage("", "game")]
    [Serializable]
    public struct HostRoomViewModel
    {
        public UserItem[] itemDatas;
        public HostRoomViewModel(UserItem[] itemDatas)
        {
            this.itemDatas = itemDatas;
        }
    }
}
