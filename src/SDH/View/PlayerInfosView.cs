/*
 * Updates the seat name cards and avatars from the room players model. It also shows or hides a
 * versus screen and an avatar detail panel. Each player's card is updated in a coroutine that
 * waits for the seconds the card reports, then applies the change set. The seat number indexes
 * _infos directly. The versus screen is shown on pointer enter and hidden on exit or after a
 * delay, and showing it cancels a pending delayed hide.
 */
using System.Collections;
using System.Collections.Generic;
using Components.Attributes;
using Components;
using static PrettyLog;

namespace SDH.View
{
    using GameBase.EngineImport;
    using Components.Effects;
    using System.Linq;
    using GameBase;
    using Components.Avatar;
    using Components;
    using Components.UI;
    using Common;
    using PokerGames;
    using Components.PlayerInfo;
    using ExtUI.Animations;
    using UnityEngine;
    using Components.UI.VersusScreen;
    using UnityEngine.Test;

    [Provider("PlayerInfos", "view", "yellow", "lime")]
    public class PlayerInfosView : ModelingViewInTime<RoomPlayersModel>
    {
        [SerializeField]
        VersusInfo[] _infos;

        [SerializeField]
        [AllowNone]
        RoomPlayerAvatar _avatarMgr;
        /// <summary>
        /// Uses the assigned manager, falling back to the shared instance.
        /// </summary>
        protected virtual RoomPlayerAvatar avatars => _avatarMgr != null ? _avatarMgr : RoomPlayerAvatar.Instance;

        [SerializeField]
        [AllowNone]
        AvatarDetail _avatarDetail;

        [SerializeField]
        [AllowNone]
        protected VersusScreen vsScreen;

        Coroutine cDetail;

        [TestModel]
        public RoomPlayersModel testModel;

        /// <summary>
        /// timeTaken is never changed, because player updates finish later through coroutines.
        /// </summary>
        protected override void UpdateModel(RoomPlayersModel model, ref float timeTaken)
        {
            // Hiding only deactivates the info cards. Avatars and the versus screen are left
            // alone.
            if (model.hideInfo)
            {
                foreach (var info in _infos)
                {
                    info.gameObject.SetActive(false);
                }
                return;
            }

            foreach (var player in model.players)
            {
                // Null entries are skipped, so a partial players array is allowed.
                if (player == null) continue;

                UpdateAvatar(player.seat, player.info);

                StartCoroutine(UpdatePlayerCo(player));
            }
        }

        /// <summary>
        /// Returns null for a seat outside the _infos array, and the coroutine then stops.
        /// </summary>
        private VersusInfo GetInfo(TSeatType seat)
        {
            if (seat < 0 || (int)seat >= _infos.Length)
            {
                return null;
            }

            return _infos[(int)seat];
        }

        IEnumerator UpdatePlayerCo(PlayerInfoModel player)
        {
            var vi = GetInfo(player.seat);
            if (vi == null)
            {
                yield break;
            }

            var waitSec = 0f;
            if (player.info != null)
            {
                // The wait is applied before the changes, so the change set shows after the base
                // info has finished animating.
                waitSec = vi.UpdateModel(player.info);
            }

            if (waitSec > 0f)
            {
                yield return new WaitForSeconds(waitSec);
            }

            if (player.changes != null)
            {
                vi.UpdateModel(player.changes);
            }
        }

        private void UpdateAvatar(TSeatType seat, PlayerInfoViewModel model)
        {
            if (avatars == null)
            {
                return;
            }

            // A missing model, a missing avatar or an empty avatar clears the seat instead of
            // updating it.
            if (model == null || model.Avatar == null || model.Avatar.isEmpty)
            {
                avatars.Clear(seat);
            }
            else
            {
                avatars.UpdatePlayerAvatar(seat, model.Avatar, model.Sex);
            }
        }

        public void LookAtTable(float delay = .5f)
        {
            if (_avatarDetail != null)
            {
                // The detail panel is hidden after the given delay, 0.5 seconds by default.
                _avatarDetail.Hide(delay);
            }
        }

        public void LookAtSeat(int seatType)
        {
            if (_avatarDetail != null)
            {
                // seatType indexes _infos directly and is cast to TSeatType for the detail panel.
                var info = _infos[seatType].model;
                _avatarDetail.Show(info, (TSeatType)seatType);

            }

        }

        /// <summary>
        /// 展示对战界面
        /// </summary>
        private void ShowVersusScreen()
        {
            if (vsScreen != null)
            {
                // The screen gets a snapshot of every card's current model, in seat order.
                vsScreen.RefreshModel(_infos.Select(info => info.model).ToArray());
            }
        }

        /// <summary>
        /// 隐藏对战界面
        /// </summary>
        private void HideVersusScreen()
        {
            if (vsScreen != null)
            {
                // Passing null is how the versus screen is told to hide.
                vsScreen.RefreshModel(null);
            }
        }

        /// <summary>
        /// 鼠标悬浮时展示玩家详细信息
        /// </summary>
        public void OnPointerEnterAnyName()
        {
            ShowAllDetailInfo();
        }

        /// <summary>
        /// 鼠标移开时隐藏玩家详细信息
        /// </summary>
        public void OnPointerExitAnyName()
        {
            HideAllDetailInfo();
        }

        /// <summary>
        /// 展示所有玩家人名牌详细信息
        /// </summary>
        public void ShowAllDetailInfo()
        {
            // Cancels a delayed hide that is still pending, so hovering back in keeps the screen
            // open.
            if (cDetail != null)
            {
                StopCoroutine(cDetail);
            }
            ShowVersusScreen();
        }

        /// <summary>
        /// 隐藏所有玩家人名牌详细信息
        /// </summary>
        public void HideAllDetailInfo()
        {
            HideVersusScreen();
        }

        /// <summary>
        /// 延迟隐藏所有玩家人名牌详细信息
        /// </summary>
        /// <param name="delay"></param>
        public void HideAllDetailAfterDelay(float delay = .3f)
        {
            // The handle is stored so ShowAllDetailInfo can stop this delayed hide.
            cDetail = StartCoroutine(PureCoroutine.Delay(HideAllDetailInfo, delay));
        }
    }
}
