/*
 * Shows a close-up of one seated avatar for as long as its name plate is held down. Init wires a
 * press on each seat's name image to ShowCloseup and a release to HideCloseup. ShowCloseup swaps
 * to a close-up camera preset, turns the avatar toward the camera and slides in an info panel.
 * HideCloseup undoes all of this. The latest model from UpdateModel, Update's selection check and
 * the release event can each end the close-up, and the isShowing flag keeps HideCloseup from
 * running twice.
 */
using Common.GameModel.View;
using Components.Cam;
using Components.UI;
using Components.UIAnimation;
using System;
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarCloseup : ModelingViewInTime<AvatarCloseupModel>, Components.PlayerInfo.IPlayerInfoSubView
    {
        [Header("人物信息归一化的初始化：")]
        [SerializeField]
        private string viewPath = "Base/ImageName";
        public float lookAtCamDuration = 1f;

        /// <summary>
        /// One capture per seat, indexed like the child order under the transform given to Init.
        /// </summary>
        private UITapCapture[] trigger;
        private AvatarCloseupModel viewModel;

        // Old Info View
        [SerializeField]
        private PlayerPanelView playerInfo;
        [SerializeField]
        private UIAnimationInOutPlaylist playerInfoAnim;
        [SerializeField]
        private IntToRectTransform[] playerInfoAnchor;

        private bool isShowing = false;

        public void Init(Transform trans, int playerCount)
        {
            trigger = new UITapCapture[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                // Assumes child i exists and holds a UITapCapture at viewPath; a missing one
                // throws here.
                trigger[i] = trans.GetChild(i).Find(viewPath).GetComponent<UITapCapture>();

                // Clearing first means that calling Init again replaces the handlers instead of
                // adding a second set.
                trigger[i].MouseDownEvent.RemoveAllListeners();
                trigger[i].MouseUpEvent.RemoveAllListeners();

                // A copy is needed because the lambda would otherwise capture the shared loop
                // variable and see its final value, playerCount.
                int idx = i;
                trigger[i].MouseDownEvent.AddListener(() => ShowCloseup(idx));
                trigger[i].MouseUpEvent.AddListener(HideCloseup);
            }
        }

        protected override void UpdateModel(AvatarCloseupModel model, ref float timeTaken)
        {
            viewModel = model;
            // If a new model forbids close-ups while one is open, it is closed at once.
            if (isShowing && !viewModel.canSeeCloseup)
                HideCloseup();
        }

        private void Update()
        {
            // Once the world selection leaves the Selecting phase, for example after the press
            // ends elsewhere, the close-up is closed even if no MouseUp reached the capture.
            if (isShowing && App.worldSelector.selectStatus.GetSelectPhase() != WorldInput.SelectPhase.Selecting)
            {
                HideCloseup();
            }
        }

        private void ShowCloseup(int viewIdx)
        {
            // viewModel is the one stored by UpdateModel, so a tap before the first model arrives
            // reads a null field.
            if (!viewModel.canSeeCloseup)
                return;

            // 获取相机
            CameraManager cm = SingletonSceneMonoBehaviour<CameraManager>.CurrentInstance;
            // 2D UI相机不显示需要Off掉
            AvatarPlayer avatarPlayer = Common.RoomPlayerAvatar.GetInstance(false).Avatars[viewIdx];
            Common.GameModel.PlayerModel playerModel = PlayerViewHub.Instance.Cache[viewIdx];

            if (cm == null)
                return;

            // The 2D UI camera is turned off while the free-look close-up is active; HideCloseup
            // turns it back on.
            cm.UICamera.enabled = false;

            cm.FreeLook(CameraPresetHelper.RoomAvatarCloseup(viewIdx));

            // 震动一下
            MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
            // 人物朝向相机
            avatarPlayer.LookAt(cm.CurrentMainCamera.transform, lookAtCamDuration);
            avatarPlayer.anim.PlayGesture(AvatarGesture.Waiting);

            // Old Info View
            playerInfo.Show(playerModel);
            RectTransform rt = playerInfo.transform as RectTransform;
            // The panel's placement is chosen by angle index and not by seat index. The matching
            // IntToRectTransform gives the position and rotation copied onto the panel.
            int angleIdx = global::TableUtils.ViewSeatToAngleIdx(viewIdx);
            RectTransform trans = Array.Find(playerInfoAnchor, 
                (IntToRectTransform anchor) =>
                {
                    return anchor.key == angleIdx;
                }).value;
            rt.anchoredPosition3D = trans.anchoredPosition3D;
            rt.localRotation = trans.localRotation;
            playerInfoAnim.PlayIn();

            isShowing = true;
        }

        private void HideCloseup()
        {
            // Guard for repeat calls, since the release event, Update and UpdateModel can all
            // request a hide.
            if (!isShowing)
                return;

            isShowing = false;
            CameraManager cm = SingletonSceneMonoBehaviour<CameraManager>.CurrentInstance;
            cm.UICamera.enabled = true;
            cm.ResetLook();

            // 人物重置朝向
            Common.RoomPlayerAvatar.GetInstance(false).Avatars.ForEach(c =>
            {
                c.LookAt(null);
                c.anim.PlayGesture(AvatarGesture.Idle);
            });

            // Old Info View
            playerInfoAnim.PlayOut();
        }
    }

}
