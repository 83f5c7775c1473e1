/*
 * Decides which of two entry buttons, a friends entry or a chat entry, is shown in the home and
 * room scenes, and drives the friend picker that hands a letter receiver to LetterCtrler. Init
 * hooks login entrance and room-scene loads, and most routes end in RefreshEntryView.
 * RefreshEntryView reads the current scene and whether GetValidChatRight finds a chat right, then
 * pushes view models through PushToView or PushToViewNoBlocking. Friend lists come from
 * GetAllFriends, and its continuations are scheduled on the captured synchronization context so
 * view models are pushed back on the context that started the request. Chat-entry callbacks
 * re-enter ShowChatEntryView to restore the entry after a list is closed or a letter is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Components.Friends;
using Components.Prop;
using Components.UI.PlayerList;
using Components.User;
using Components.UserStoreInfo;
using GameBase.Http;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.PubSub;
using UniRx;
using UnityEngine;

namespace Components.GlobalScene
{
    public class FriendsViewCtrler : SubCtrler
    {
        /// <summary>
        /// Set by the owner before use; OnSelectChatFriend hands the chosen friend to it through
        /// SelectReceiver.
        /// </summary>
        public PropLetterCtrler LetterCtrler;

        /// <summary>
        /// Call once after construction; it registers both handlers and returns this so creation
        /// can be chained. The scene subscription refreshes the entry view each time RoomScene
        /// loads, and neither handler is removed here.
        /// </summary>
        public FriendsViewCtrler Init()
        {
            AppController.Instance.onLoginEntrance += OnLoginEntrance;

            SceneLoader.Instance.OnSceneLoad
                .Where(s => s == SceneType.RoomScene)
                .Subscribe(_ =>
                {
                    RefreshEntryView();
                });

            return this;
        }

        /// <summary>
        /// On a user change or first login, the UserActivity pub queue is detached and the friends'
        /// info and activity are force-synced before the refresh. A plain re-entry only refreshes
        /// the entry view.
        /// </summary>
        private void OnLoginEntrance(bool isChangeUser, bool isFirstLogin)
        {
            if (isChangeUser || isFirstLogin)
            {
                App.viewModelPubsub.DetachPubQueue("UserActivity");
                App.dataUpdater.SyncUsersInfoAndActivity(App.database.UserInfo.Friends).ForceRun();
            }

            RefreshEntryView();
        }

        /// <summary>
        /// Called after a prop is used. Any() stops at the first directly stored reward, so the
        /// check is only whether one exists. If it does, the view is refreshed with isAfterUse
        /// true, which makes the chat entry play its animation.
        /// </summary>
        public void ShowChatRightRewardView(PropUseEffect useEffect)
        {
            var userChatRightSeeds = useEffect.FinalRewards.Where(r => ExtendStoredItemHub.IsDirectStore(r))
                .Select(r => ExtendStoredItemHub.GetChatRightSeeds(r));
            if (userChatRightSeeds.Any())
            {
                RefreshEntryView(true);
            }
        }

        /// <summary>
        /// Only Home and RoomScene are handled; in any other scene nothing is pushed and the
        /// current entry views stay as they were.
        /// </summary>
        private void RefreshEntryView(bool isAfterUse = false)
        {
            switch (SceneLoader.Instance.NowSceneName)
            {
                case SceneType.Home:
                    ShowEntryViewHomeScene(isAfterUse);
                    break;
                case SceneType.RoomScene:
                    ShowEntryViewInGame(isAfterUse, AppController.GameType);
                    break;
            }
        }


        /// <summary>
        /// In Home exactly one of the two entries is active: the chat entry when a valid chat right
        /// exists, otherwise the friends entry.
        /// </summary>
        private void ShowEntryViewHomeScene(bool isAfterUse)
        {
            var hasSimpleChat = ExtendStoredItemHub.GetValidChatRight(App.database.UserInfo, App.database) != null;
            if (hasSimpleChat)
            {
                ShowChatEntryView(isAfterUse, FriendChatEntryView.Location.Generic);
                HideFriendsEntryView();
            }
            else
            {
                ShowFriendsEntryView();
                HideChatEntryView();
            }
        }

        /// <summary>
        /// In a room the friends entry is always hidden. With a chat right, the chat entry goes to
        /// the SITUAN location for that game type and to InGame for every other type; without a
        /// chat right it is hidden.
        /// </summary>
        private void ShowEntryViewInGame(bool isAfterUse, GameType gameType)
        {
            HideFriendsEntryView();
            var hasSimpleChat = ExtendStoredItemHub.GetValidChatRight(App.database.UserInfo, App.database) != null;
            if (!hasSimpleChat)
            {
                HideChatEntryView();
            }
            else
            {
                if (gameType == GameType.SITUAN)
                {
                    ShowChatEntryView(isAfterUse, FriendChatEntryView.Location.SITUAN);
                    return;
                }
                ShowChatEntryView(isAfterUse, FriendChatEntryView.Location.InGame);
            }
        }

        private void HideChatEntryView()
        {
            PushToView(new FriendChatEntryView.Model
            {
                isShow = false
            });
        }

        /// <summary>
        /// Pushes a visible chat entry whose callbacks capture isAfterUse and location, so every
        /// later re-show keeps the same placement.
        /// </summary>
        public void ShowChatEntryView(bool isAfterUse, FriendChatEntryView.Location location = FriendChatEntryView.Location.Generic)
        {
            PushToView(new FriendChatEntryView.Model
            {
                isShow = true,
                locationType = location,
                onClick = () =>
                {
                    // The right is checked again at click time because it may have lapsed since
                    // the entry was shown; in that case the refresh swaps in whichever entry now
                    // applies.
                    if (ExtendStoredItemHub.GetValidChatRight(App.database.UserInfo, App.database) == null)
                    {
                        RefreshEntryView();
                        return;
                    }

                    OnSelectChatFriend(location);
                },
                onCancel = () =>
                {
                    // Cancelling re-pushes this same entry and closes the friend list opened by
                    // OnSelectChatFriend.
                    ShowChatEntryView(isAfterUse, location);
                    HideFriendList();
                },
                isPlayAnim = isAfterUse,
                tipDuration = 3f
            });
        }

        /// <summary>
        /// Records a letter-creation report, then loads friends. With none, a notice replaces the
        /// list; otherwise the list opens and a selected friend becomes the letter receiver. If the
        /// friend fetch faults, t.Result throws inside the continuation and no view is pushed.
        /// </summary>
        private void OnSelectChatFriend(FriendChatEntryView.Location location)
        {
            LetterPropReport.Create();
            GetAllFriends().ContinueWith(t =>
            {
                if (t.Result.Length == 0)
                {
                    NoFriendChatView(location);
                }
                else
                {
                    // OpenFriendList loads the friends again itself; the result above only decides
                    // whether the list opens.
                    OpenFriendList(users =>
                    {
                        if (users.Any())
                        {
                            // Only the first selected user is used, even though the list runs in
                            // toggle mode. The callback given to SelectReceiver closes the list
                            // and restores the chat entry without animation.
                            LetterCtrler.SelectReceiver(users.First(), () =>
                            {
                                HideFriendList();
                                ShowChatEntryView(false, location);
                            });
                        }
                    });
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Hides the chat entry while the no-friends notice shows and brings it back, unanimated,
        /// after four seconds. The timer subscription is not stored, so nothing here can cancel it.
        /// </summary>
        private void NoFriendChatView(FriendChatEntryView.Location location)
        {
            HideChatEntryView();
            PushToViewNoBlocking(new UserStatusChangedView.Model
            {
                Message = "暂无好友喔~\n赠送道具给微信朋友加好友吧!"
            });
            Observable.Timer(TimeSpan.FromSeconds(4)).Subscribe(_ =>
            {
                ShowChatEntryView(false, location);
            });
        }

        private void HideFriendsEntryView()
        {
            PushToViewNoBlocking(new FriendsEntryView.Model
            {
                Interactable = false
            });
        }

        /// <summary>
        /// The online count is fetched lazily through the delegate; each call reads or syncs the
        /// friends' stored info again.
        /// </summary>
        private void ShowFriendsEntryView()
        {
            PushToViewNoBlocking(new FriendsEntryView.Model
            {
                Interactable = true,
                onlineFriendCountDelegate = async () =>
                {
                    var users = await GetOnlineFriends();
                    return users.Length;
                },
                openDelegate = () =>
                {
                    OpenFriendList();
                    App.uniReport.Report(new[] { "3DHJD", "Friends", "Open", AppController.GameSign }, 0f);
                },
                hideDelegate = () => { HideFriendList(); }
            });
        }

        /// <summary>
        /// Public form of the friend picker: with no friends it shows a notice laid out for
        /// listLayoutType instead of an empty list.
        /// </summary>
        public void ShowFriendList(Action<IEnumerable<UserPropInfo>> onSelection = null, Action onClose = null, PlayerListLayoutType listLayoutType = PlayerListLayoutType.Normal)
        {
            GetAllFriends().ContinueWith(t =>
            {
                if (t.Result.Length == 0)
                {
                    PushToViewNoBlocking(new UserStatusChangedView.Model
                    {
                        Message = "暂无好友在游戏中喔~\n赠送道具给微信朋友加好友吧!",
                        ListLayoutType = listLayoutType
                    });
                }
                else
                {
                    OpenFriendList(onSelection, onClose, listLayoutType);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void HideFriendList(PlayerListLayoutType listLayoutType = PlayerListLayoutType.Normal)
        {
            PushToViewNoBlocking(SelectPlayerModelingView.Model.Hide(listLayoutType));
        }

        public void ClearSelection()
        {
            PushToViewNoBlocking(SelectPlayerModelingView.Model.ClearSelection());
        }

        /// <summary>
        /// Shows the picker with friends ordered by GetAllFriends; onSelection receives the toggled
        /// users and onClose runs from the close button.
        /// </summary>
        private void OpenFriendList(Action<IEnumerable<UserPropInfo>> onSelection = null, Action onClose = null, PlayerListLayoutType listLayoutType = PlayerListLayoutType.Normal)
        {
            GetAllFriends().ContinueWith(t =>
            {
                PushToViewNoBlocking(new SelectPlayerModelingView.Model
                {
                    OnSelection = onSelection,
                    SelectionMethod = SelectionMethod.Toggle,
                    UserInfos = t.Result,
                    Action = SelectPlayerModelingView.Model.ActionType.Show,
                    AutoDisableScroll = true,
                    OnClickClose = onClose,
                    ListLayoutType = listLayoutType
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// A friend counts as online only when the latest activity is one of the two werewolf
        /// game-room types; a null activity means offline.
        /// </summary>
        private bool CheckIsOnlineByActivity(UserActivity activity)
        {
            return activity != null && (
                       activity.Type == UserActivityType.GAME_ROOM_WEREWOLF ||
                       activity.Type == UserActivityType.GAME_ROOM_WEREWOLF_BABY);
        }

        /// <summary>
        /// Returns every friend with online ones first. Each Where pass keeps source order, so
        /// friends [A offline, B online, C offline, D online] give [B, D, A, C]. The list is
        /// presized to the friend count because the two passes together add each user once.
        /// </summary>
        public async Task<UserData[]> GetAllFriends()
        {
            var users = await App.dataUpdater.GetOrSyncUsersStoredInfo(App.database.UserInfo.Friends);
            var data = new List<UserData>(users.Length);
            users.Where(i => CheckIsOnlineByActivity(i.LatestActivity)).ForEach(data.Add);
            users.Where(i => !CheckIsOnlineByActivity(i.LatestActivity)).ForEach(data.Add);
            return data.ToArray();
        }

        /// <summary>
        /// A null entry in the synced array yields a null activity through the null-conditional
        /// access, so it is dropped as offline.
        /// </summary>
        private async Task<UserData[]> GetOnlineFriends()
        {
            var users = await App.dataUpdater.GetOrSyncUsersStoredInfo(App.database.UserInfo.Friends);
            return users.Where(i => CheckIsOnlineByActivity(i?.LatestActivity)).ToArray();
        }
    }
}
