/*
 * Handles one tap on a host room object. Every tap is reported, and locked taps stop there. A free
 * tap raises the progress animator's times counter and then, if the current state's limit allows,
 * plays a random tap clip and a random effect.
 */
using System.Linq;
using UnityEngine;

namespace Components.RoomStoredItems
{
    public class HostTapHandle
    {
        private const string HOST_ROOM_TAP = "hostRoomTap";
        private const string TAP_WHEN_LOCK = "invalidTap";
        private const string TAP_WHEN_FREE = "effectiveTap";

        public void OnTap(HostRoomTapEventView.HostTapSetting setting, string objectName)
        {
            if (setting.tapLock)
            {
                App.uniReport.Report(new[] { HOST_ROOM_TAP, objectName, TAP_WHEN_LOCK }, 0f);
                return;
            }
            App.uniReport.Report(new[] { HOST_ROOM_TAP, objectName, TAP_WHEN_FREE }, 0f);
            IncreaseTapCount(setting);
            RandomPlay(setting);
        }

        private void IncreaseTapCount(HostRoomTapEventView.HostTapSetting setting)
        {
            var animator = setting.progressAnimator;
            if (!animator || animator.runtimeAnimatorController == null)
            {
                return;
            }
            // Adds one to the times parameter; skipped when the progress animator or its
            // controller is missing.
            animator.SetInteger(setting.timesParamName, animator.GetInteger(setting.timesParamName) + 1);
        }

        private void RandomPlay(HostRoomTapEventView.HostTapSetting setting)
        {
            if (!IsTapEffectValid(setting))
            {
                return;
            }
            PlayAnim(setting);
            PlayEffect(setting);
        }

        private bool IsTapEffectValid(HostRoomTapEventView.HostTapSetting setting)
        {
            var curStateInfo = setting.progressAnimator.GetCurrentAnimatorStateInfo(0);
            var times = setting.progressAnimator.GetInteger(setting.timesParamName);
            // Looks up the limit for the current layer-0 state, and a state with no entry yields
            // the default value 0. With a limit of 3, taps that raise times to 1, 2 or 3 play
            // effects and the fourth does not. The result also enables or disables tapAnimator.
            var maxTimes = setting.tapTimesCondition.FirstOrDefault(c => c.nameHash == curStateInfo.shortNameHash).value;
            var isValid = times <= maxTimes;
            setting.tapAnimator.enabled = isValid;
            return isValid;
        }

        private void PlayAnim(HostRoomTapEventView.HostTapSetting setting)
        {
            if (!setting.tapAnimOverriderCntrlr)
            {
                return;
            }
            setting.tapAnimOverriderCntrlr[setting.tapClipName] = setting.clips[Random.Range(0, setting.clips.Count)];
            setting.tapAnimator.SetTrigger(setting.tapParamName);
        }

        private void PlayEffect(HostRoomTapEventView.HostTapSetting setting)
        {
            if (!setting.tapEffects.Any())
            {
                return;
            }
            // All effects are turned off first so that reactivating one restarts it, even when the
            // same object is picked again.
            setting.tapEffects.ForEach(e => e.SetActive(false));
            setting.tapEffects[Random.Range(0, setting.tapEffects.Count)].SetActive(true);
        }
    }
}
