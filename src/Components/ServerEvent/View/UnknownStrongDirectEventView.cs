/*
 * Pops up a panel for server events of Unknown type with Strong effect. It fills the source,
 * location, message, button and close views from the model, plays a sound, and shows the sender's
 * portrait. It then waits for the model's duration and hides itself. _showVersion lets a newer
 * UpdateView take over, so an older call's timer cannot close a panel reopened since. Close fires
 * the phone's hide trigger, waits, stops the portrait and deactivates the object. Update can keep
 * the panel fixed relative to the camera.
 */
using System;
using System.Threading.Tasks;
using Components.Audio;
using Components.Cam;
using Components.UI;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.ServerEvent;
using UnityEngine;
using ViewComponents.Async;

namespace Components.ServerEvent.View
{
    public class UnknownStrongDirectEventView : ModelingView<DirectEventViewModel>
    {
        [SerializeField] private FlagView vFrom;
        [SerializeField] private Portrait.AvatarPortrait avatarPortrait;
        [SerializeField] private Animator phoneAnimator;
        [SerializeField] private FlagView vLocation;
        [SerializeField] private FlagView vMessage;
        [SerializeField] private FlagView prefabButton;
        [SerializeField] private FlagView vClose;
        [SerializeField] private float defaultSeconds;
        [SerializeField] private float waitHideSeconds;
        [SerializeField] private AudioClip audioShow;
        [SerializeField] private bool isFollowCamera;
        [SerializeField] private Vector3 localPosToCam;
        [SerializeField] private Vector3 localRotToCam;

        private readonly ListView<FlagView> _buttons = new ListView<FlagView>();
        /// <summary>
        /// Incremented on each show; a pending wait compares its copy against it, so only the
        /// latest show closes on its own.
        /// </summary>
        private int _showVersion;

        public override async Task UpdateView(DirectEventViewModel model)
        {
            // Models of any other kind are ignored, and the task completes at once.
            if (
                model.EventType == ServerEventType.Unknown
                && model.EffectType == EffectType.Strong
            )
            {
                gameObject.SetActive(true);
                var version = ++_showVersion;
                vFrom.Show(model.From).SetSingleListener(() => { model.OnClickFrom(); });
                vLocation.Show(model.Location).SetSingleListener(() => { model.OnClickLocation(); });
                vMessage.Show(model.Message, false);
                // The button count is 0 when model.Buttons is null. CreateButton is passed as the
                // factory for new button views.
                _buttons.Update((v, i) =>
                {
                    var button = model.Buttons[i];
                    v.Show(button.Title).SetSingleListener(() =>
                    {
                        button.OnClick();
                        // Buttons flagged AutoCloseEventWhenClick hide the panel after their own
                        // handler runs; the Close task is not awaited.
                        if (button.AutoCloseEventWhenClick)
                            Close();
                    });
                }, model.Buttons?.Length ?? 0, CreateButton);
                vClose.Show(model.Closeable).SetSingleListener(() =>
                {
                    model.OnClickClose?.Invoke();
                    Close();
                });
                
                App.audioPlayer.PlayOneShot(audioShow, AudioSourceType.UI);
                if (model.userOfFrom != null)
                {
                    avatarPortrait.Show(model.userOfFrom.UserInfo ?? new UserPropInfo());
                    phoneAnimator.SetTrigger(AnimationTool.AnimatorHash.Show);
                }
                else
                    avatarPortrait.Stop();

                // The wait is DurationMs converted to seconds when positive, otherwise
                // defaultSeconds, multiplied by Times. Example: DurationMs 3000 with Times 2 waits
                // 6 s. DurationMs 0 with defaultSeconds 4 and Times 1 waits 4 s.
                await new WaitForSeconds((model.DurationMs > 0 ? model.DurationMs/1000f : defaultSeconds) * model.Times);
                // If another show started during the wait, its higher version leaves closing to
                // that call.
                if (version != _showVersion)
                    return;

                await Close();
            }
        }

        private FlagView CreateButton()
        {
            // Copies are placed under the prefab's own parent.
            return Instantiate(prefabButton, prefabButton.transform.parent);
        }

        private async Task Close()
        {
            // Returns at once when the panel is already inactive, so a Close arriving after
            // deactivation does nothing.
            if (!gameObject.activeSelf)
                return;
            phoneAnimator.SetTrigger(AnimationTool.AnimatorHash.Hide);
            await new WaitForSeconds(waitHideSeconds);
            avatarPortrait.Stop();
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (!isFollowCamera) return;
            var cam = CameraManager.main;
            if (cam == null) return;
            var t = cam.transform;
            // Each frame places the panel at localPosToCam in camera space, turned by
            // localRotToCam relative to the camera.
            transform.SetPositionAndRotation(t.TransformPoint(localPosToCam), t.rotation * Quaternion.Euler(localRotToCam));
        }
    }
}
