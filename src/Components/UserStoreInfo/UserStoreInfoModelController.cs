/*
 * Game-model controller that shows player item effects during a game. When a game starts, it
 * subscribes to a stream of stored-item info for every named player. StartGame keeps the
 * subscription in task and records whether this is a history replay, and EnterRoom disposes the
 * subscription. Each emission pushes a Joined model for every seat, then the halo models, then
 * publishes an honor view model delayed by the emission interval and updates the host view. The
 * honor model is skipped during a replay. Completion or an error clears task.
 */
using System;
using Common;
using Common.GameModel;
using Components.Avatar;
using Components.DataCenter;
using Components.Honor;
using Components.Prop.View;
using Components.GamePropsStore.Scripts.Ctrler;
using Components.RoomStoredItems;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using UniRx;

namespace Components.UserStoreInfo
{
    public class UserStoreInfoModelController : GameModelControllerBase, IObserver<TimeInterval<UserPropInfo[]>>
    {
        #region HookMethod
        public static bool IsSupport(string game, RoomType roomType)
        {
            // Support depends only on the room type, and only NORMAL rooms qualify.
            return roomType == RoomType.NORMAL;
        }
        #endregion

        #region GameModelControllerBase
        /// <summary>
        /// Holds the subscription from StartGame so that EnterRoom can end it.
        /// </summary>
        IDisposable task;
        public override void EnterBalance(GameModelEvents.EnterBalance cmd, long receiveTimeTicks)
        {

        }

        public override void EnterHall(GameModelEvents.EnterHall cmd, long receiveTimeTicks)
        {

        }

        bool _isHistoryStart;

        public override void EnterRoom(GameModelEvents.EnterRoom cmd, long receiveTimeTicks)
        {
            // Disposing stops updates from the previous game's sync before the new room is set up.
            if (task != null)
            {
                task.Dispose();
            }
            // When returning from the balance screen, the room view is rebuilt through SafePush.
            if (cmd.IsBackFromBalance) {
                HostRoomViewController.SetMyRoomView(m => SafePush(m, false));
            }
        }

        public override void ExitHall(GameModelEvents.ExitHall cmd, long receiveTimeTicks)
        {
            
        }

        public override void StartGame(TGameStartViewCmd cmd, long receiveTimeTicks)
        {
            // In a history replay, BuildHonorViewModel is skipped, so no honor effect is shown.
            _isHistoryStart = cmd.IsInHistory;
            // Null or empty player names are removed before syncing; TimeInterval pairs each
            // result with the time since the previous emission, which later becomes the honor
            // effect's delay.
            task = App.dataUpdater.SyncUsersStoredInfo(Array.FindAll(RoomData.GetAllPlayersName, s => !string.IsNullOrEmpty(s)))
                .TimeInterval()
                .Subscribe(this);
        }
        #endregion

        #region IObserver<TimeInterval<UserPropInfo[]>>
        public void OnCompleted()
        {
            task = null;
        }

        public void OnError(Exception error)
        {
            DebugWrapper.LogErrorFormat("#UserStoreInfo# Got Data Error:{0}\n{1}", error.Message, error.StackTrace);
            task = null;
        }

        #region private async void ShowPlayerJoinedEffect(TimeInterval<UserPropInfo[]> data)
        /// <summary>
        /// Declared async void so that OnNext continues without waiting; the host view is updated
        /// only after the honor model's Publish has completed.
        /// </summary>
        private async void ShowPlayerJoinedEffect(TimeInterval<UserPropInfo[]> data)
        {
            var infos = data.Value;
            var vm = _isHistoryStart ? null : UserHonorController.BuildHonorViewModel(infos, App.database, RoomData);
            if (vm != null)
            {
                // The effect is delayed by the time the data took to arrive.
                vm.Delay = data.Interval;
                await App.viewModelPubsub.Publish(vm);
            }

            if (HostRoomViewController.CanShowHostView()) {
                HostRoomViewController.SetHostView(infos, m => SafePush(m, false));
            }
        }

        public void OnNext(TimeInterval<UserPropInfo[]> data)
        {
            UserPropInfo[] infos = data.Value;
            // Every seat from 0 to PlayerCount - 1 is pushed with Joined status, before halo and
            // honor effects.
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                SafePush(RoomData.GetPlayerModel(i, PlayerModel.Status.Joined));
            }
            HandleHalo(infos);
            // Not awaited: OnNext returns while the honor publish may still be pending.
            ShowPlayerJoinedEffect(data);
        }
        #endregion

        #region Handle Data

        private AvatarCharacter sexToAvatarChr(GameBase.TSex sex)
        {
            // Any sex other than female or male maps to Unknown.
            var character = AvatarCharacter.Unknown;
            if (sex == GameBase.TSex.sxFemale)
            {
                character = AvatarCharacter.femaleGeneric;
            }
            else if (sex == GameBase.TSex.sxMale)
            {
                character = AvatarCharacter.maleGeneric;
            }

            return character;
        }

        private void HandleHalo(UserPropInfo[] infos)
        {
            // Halo models are pushed with true, while the room and host views are pushed with
            // false.
            HaloController.BuildHaloListModelInGame(infos, RoomData).ForEach(m => SafePush(m, true));
        }

        #endregion
        #endregion
    }
}
