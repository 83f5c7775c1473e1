/*
 * Runs a timed camera sequence while waiting on the local player, or cancels it and restores the
 * normal camera. An enabled model starts a DOTween sequence tagged with this view. The sequence
 * waits a random time and moves a sloped camera toward the seat while the avatar plays a waiting
 * gesture. It then cuts to a face close-up, plays an urging voice line and finally resets the
 * camera. A disabled model, from Reset, resets the camera at once.
 */
using Cinemachine;
using Common.GameModel.View;
using DG.Tweening;
using Components;
using Components.Avatar;
using Components.Cam;
using Components.User;
using Nornerio.Bamboo.Prop.Data;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Common.GameModel.View
{
    public class WaitOtherUserViewModel
    {
        public readonly UserPropInfo SelfInfo;
        public readonly int ViewSeatIndex;
        /// <summary>
        /// True only from the public constructor; the instance from Reset has it false and no seat
        /// or user info.
        /// </summary>
        public readonly bool EnableWaiting;

        public WaitOtherUserViewModel(int viewSeatIndex, UserPropInfo selfInfo)
        {
            ViewSeatIndex = viewSeatIndex;
            SelfInfo = selfInfo;
            this.EnableWaiting = true;
        }

        /// <summary>
        /// Private, so the only disabled instance comes from Reset.
        /// </summary>
        private WaitOtherUserViewModel()
        {
            this.EnableWaiting = false;
        }

        public static WaitOtherUserViewModel Reset()
        {
            return new WaitOtherUserViewModel();
        }
    }

    public class WaitOtherUserView : ModelingView<WaitOtherUserViewModel>
    {
        [SerializeField]
        private CameraPresets localPresets;
        [SerializeField]
        private CinemachineVirtualCamera camSlope;
        [SerializeField]
        private CinemachineVirtualCamera camCloseup;

        [SerializeField]
        private Vector2 delayToMoveCamera = new Vector2(6, 8);
        [SerializeField]
        private float delayToMoveFinal = 2;
        [SerializeField]
        private float delayToSpeak = 2;
        [SerializeField]
        private float delayToReset = 1;

        public override Task UpdateView(WaitOtherUserViewModel model)
        {
            // Killing first means a new model, enabled or not, stops any earlier sequence before
            // its remaining steps can move the camera.
            DOTween.Kill(this); // 先杀死旧的动画，避免被旧动画覆盖

            if (model.EnableWaiting)
            {
                // With defaults the whole sequence lasts 11 to 13 seconds: 6 to 8 random, then 2,
                // 2 and 1.
                DOTween.Sequence()
                   .SetId(this)
                   // delayToMoveCamera.x ~ delayToMoveCamera.y秒后聚焦客户端玩家
                   .AppendInterval(UnityEngine.Random.Range(delayToMoveCamera.x, delayToMoveCamera.y))
                   .AppendCallback(() =>
                   {
                       // Each step looks the camera manager up again instead of holding one from
                       // earlier.
                       var camManager = CameraManager.FindInstance;
                       
                       var preset = CameraPresetHelper.RoomAvatarPreCloseup(model.ViewSeatIndex);
                       localPresets.CopyPresetCamera(camSlope, preset);
                       camManager.FreeLook(camSlope, preset);
                       camManager.UICamera.enabled = false;

                       // The UI camera is off from this step until ResetCamera turns it back on,
                       // and the seat index must exist in the avatar list.
                       RoomPlayerAvatar.GetInstance(false).Avatars[model.ViewSeatIndex].anim.PlayGesture(AvatarGesture.Waiting, "moXiaBa", true);
                   })
                   .AppendInterval(delayToMoveFinal)
                   .AppendCallback(() =>
                   {
                       // 再向前移动镜头到客户端玩家脸部位置
                       var camManager = CameraManager.FindInstance;

                       var preset = CameraPresetHelper.RoomAvatarCloseup(model.ViewSeatIndex);
                       camManager.CopyPresetCamera(camCloseup, preset);
                       camManager.FreeLook(camCloseup, preset);
                   })
                   .AppendInterval(delayToSpeak)
                   .AppendCallback(() =>
                   {
                       // 催促
                       PlayAudio(model.SelfInfo);
                   })
                   .AppendInterval(delayToReset)
                   // 恢复镜头
                   .AppendCallback(ResetCamera);
            }
            else
            {
                // A disabled model restores the camera immediately, which also re-enables the UI
                // camera.
                ResetCamera();
            }
            // Completes at once; the sequence runs on its own, so callers do not wait for the
            // camera steps.
            return Task.CompletedTask;
        }

        private void PlayAudio(UserPropInfo info)
        {
            AudioSourceMgr.instance().playTrashTalk(info.GetSex(), info.SafeRegion().Id, "6");
        }

        private void ResetCamera()
        {
            var camManager = CameraManager.FindInstance;

            camManager.ResetLook();
            // Undoes the UI-camera disable from the first step of the sequence.
            camManager.UICamera.enabled = true;
        }

        protected override void OnDestroy()
        {
            // Stops the tagged sequence so no camera or audio step runs after this view is
            // destroyed.
            DOTween.Kill(this);
        }
    }
}
