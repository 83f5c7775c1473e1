/*
 * Plays a short honor presentation when an avatar joins, unless the event arrived too late.
 * UpdateView shows the player's name and up to one honor per flag slot. It turns a reused camera
 * pivot toward the seat, plays a sound and a gesture, then holds for blockSeconds. Its finally
 * block always restores the camera and hides the view, even if a step throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Components.Audio;
using Components.Avatar;
using Components.Cam;
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using UserItemSeed = Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents;
using ViewComponents.Async;

namespace Components.Honor
{
    public class AvatarJoinedWithHonorView : ModelingView<HonorViewModel>
    {
        /// <summary>
        /// How long the presentation holds after it starts before the camera is reset and the view
        /// is hidden.
        /// </summary>
        [SerializeField] private float blockSeconds;
        [SerializeField] private float maxAllowedDelaySeconds = 1.5f;
        [SerializeField] private Text textName;
        [SerializeField] private FlagView[] vHonors;
        [SerializeField] private AudioClip audioEffect;
        [SerializeField] private AvatarGesture avatarGesture = AvatarGesture.Victory;

        private Transform cameraRoot;
        
        public override async Task UpdateView(HonorViewModel model)
        {
            // A late event is dropped with no visuals, except in the editor. For example, with the
            // default 1.5 s limit, a Delay of 1.5 s or more is skipped.
            if (model.Delay >= TimeSpan.FromSeconds(maxAllowedDelaySeconds) && !FeatureConfig.IsInEditor)
            {
                return;
            }

            gameObject.SetActive(true);
            try
            {
                // The nickname wins, and userName is used only when nickName is null.
                textName.text = model.RawInfo.nickName ?? model.RawInfo.userName;
                // Oldest honors come first, cut to the number of slots. If there are more honors
                // than slots, the newest ones are not shown.
                var honors = model.Honors.OrderBy(h => h.CreatedMs).Take(vHonors.Length).ToArray();
                for (var i = 0; i < vHonors.Length; i++)
                {
                    // Extra slots, and honors whose seed is not an honor seed, get a null name.
                    var hName = i < honors.Length ? (honors[i].Seed as UserItemSeed.UserHonorItemSeed)?.Name : null;
                    vHonors[i].Show(hName);
                }

                var angle = TableUtils.ViewSeatToAngleIdx(model.ViewSeatTypeIndex);
                // The pivot is created once and reused, so repeated joins do not spawn new
                // GameObjects.
                if (cameraRoot == null)
                {
                    cameraRoot = new GameObject(nameof(AvatarJoinedWithHonorView)).transform;
                }

                cameraRoot.rotation = Quaternion.Euler(0, angle, 0);
                CameraManager.FindInstance.FreeLook(CameraPresetHelper.RoomAvatarHonor, false, cameraRoot);
                
                App.audioPlayer.PlayOneShot(audioEffect);
                RoomPlayerAvatar.GetInstance(false).Avatars[model.ViewSeatTypeIndex].anim.Play(AvatarAnimMix.Make(avatarGesture, AvatarStance.SitDown));
                await new WaitForSeconds(blockSeconds);
            }
            finally
            {
                // This runs on every exit path, so a failed gesture or camera call still leaves
                // the view hidden and the camera released.
                CameraManager.FindInstance.ResetLook();
                gameObject.SetActive(false);
            }
        }

        public static HonorViewModel BuildRuntimeTestModel()
        {
            // Outside the editor this gives null, so callers must check for it.
            if (!FeatureConfig.IsInEditor) return null;
            var model = new HonorViewModel()
            {
                ViewSeatTypeIndex = 0,
                RawInfo = new UserPropInfo() { userName = "测试好6666" },
                Honors = Enumerable.Repeat(
                        new UserItem() { Seed = new UserItemSeed.UserHonorItemSeed() { Name = "测试荣誉称号" } }, 2)
                    .ToArray()
            };
            return model;
        }
    }
}
