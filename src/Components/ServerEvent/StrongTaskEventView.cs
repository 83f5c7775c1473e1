/*
 * Plays a timed "target reached" celebration for task progress events of Strong or Middle effect
 * type and ignores all others. It fills the title and text labels, creates a prop object (falling
 * back to a default task appearance), plays a sound, publishes a text hyperlink message, and shows
 * the extra gold objects only for Strong. While it is shown, it repositions its object root every
 * step to match the current camera preset, hides it during win close-ups, and destroys the created
 * prop when done.
 */
using System;
using System.Threading.Tasks;
using Components.AnimationTool;
using Components.Audio;
using Components.Cam;
using Components.Prop;
using Components.UI;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using ViewComponents.Async;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Components.ServerEvent
{
    public class StrongTaskEventView : ModelingView<TaskProgressEventView.Model>
    {
        [SerializeField]
        float followStepSeconds = 0.5f;
        [SerializeField]
        PropAndRewardObjectConfig propConfig;
        [SerializeField]
        Transform propRoot;
        [SerializeField]
        FlagView vText;
        [SerializeField]
        FlagView vTitle;
        [SerializeField]
        Transform objectRoot;
        [SerializeField]
        GameObject[] StrongRoot;
        [SerializeField]
        AudioClip audioStrongShow;
        [SerializeField]
        AudioClip audioMiddleShow;
        [SerializeField]
        float showSeconds;
        [SerializeField,ArrayLabel("主页", "排队", "牌桌", "结算", "主页近景")]
        TransformConfig[] objectRootConfig;

        public override async Task UpdateView(TaskProgressEventView.Model model)
        {
            // Other effect types return before the before/after hooks run.
            if (model.TaskEffectType != TaskEffectType.Strong && model.TaskEffectType != TaskEffectType.Middle) return;

            model.onBeforeRefreshView?.Invoke();
            await RefreshView(model);
            model.onAfterRefreshView?.Invoke();
        }

        async Task RefreshView(TaskProgressEventView.Model model)
        {
            gameObject.SetActive(true);

            var title = model.taskProgressModel?.Title ?? "任务";
            vTitle.Show(title);
            vText.Show("目标达成");
            var property = model.property ?? new Property()
            {
                _appearance = new PropertyAppearance(){Body = "task"}
            };
            var propAndReward = propConfig.CreateProp(property, propRoot, false);

            var goldPlay = model.TaskEffectType == TaskEffectType.Strong;
            App.audioPlayer.PlayOneShot(goldPlay ? audioStrongShow : audioMiddleShow);
            App.viewModelPubsub.Publish(new TextHyperlinkView.Model("恭喜您达成", title));
            // The StrongRoot objects are switched on for Strong and off for Middle, so leftover
            // state from an earlier show is reset.
            foreach (var o in StrongRoot) o.SetActive(goldPlay);

            // Time is used up only while a layout index is valid. Steps spent hidden during win
            // close-ups do not count, which lengthens the total display. With showSeconds 2 and
            // step 0.5, the loop runs three counted steps (2, 1.5, 1) and stops at 0.5, and the
            // final wait then uses up that remaining 0.5.
            var remainScenes = showSeconds;
            var step = followStepSeconds;
            while (remainScenes > step)
            {
                var idx = GetTransformConfigIdx();
                if (idx < 0)
                {
                    objectRoot.gameObject.SetActive(false);
                    await new WaitForSeconds(step);
                }
                else
                {
                    objectRoot.gameObject.SetActive(true);
                    objectRootConfig[idx].SetTransformAsLocalConfig(objectRoot);
                    await new WaitForSeconds(step);
                    remainScenes -= step;
                }
            }

            // Waits out the remainder, which is at most one step, so the total visible time
            // matches showSeconds when no hidden steps occur.
            await new WaitForSeconds(remainScenes);
            gameObject.SetActive(false);
            Destroy(propAndReward.gameObject);
        }

        /// <summary>
        /// Maps the camera preset to an index into objectRootConfig, following the order of its
        /// labels. It returns -1 to hide the object, and index 2 when there is no camera manager or
        /// the preset is unhandled.
        /// </summary>
        int GetTransformConfigIdx()
        {
            var cm = SingletonSceneMonoBehaviour<CameraManager>.FindInstance;
            if (cm == null) return 2;

            switch (cm.CurrentCameraPreset.type)
            {
                case CameraPresetType.Home3D:
                    return 0;
                case CameraPresetType.Home3DAvatarCloseup:
                    return 4;
                case CameraPresetType.RoomGameReady:
                    return 1;
                case CameraPresetType.RoomGameBalance:
                    return 3;
                case CameraPresetType.RoomAvatarPreCloseup:
                case CameraPresetType.RoomSafeMainCamera:
                case CameraPresetType.RoomMainCamera:
                    return 2;
                case CameraPresetType.RoomAvatarWinCloseup:
                case CameraPresetType.RoomAvatarWinMidShot:
                    return -1;
                case CameraPresetType.Null:
                default:
                    return 2;
            }
        }
    }
}
