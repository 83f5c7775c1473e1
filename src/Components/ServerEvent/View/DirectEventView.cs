/*
 * Shows a 2D direct-event banner for one view model, repeating it Times times. UpdateView filters
 * the model, then awaits ShowSingeTime once per repetition. Each ShowSingeTime fills the widgets,
 * scales the layout in, waits, and closes. The _runningModel field is a token shared by all these
 * methods and by the button and close listeners. A newer UpdateView call or a closing click
 * replaces or clears it, which stops an older loop's remaining repetitions and its own Close.
 */
using System;
using System.Threading.Tasks;
using Components.Audio;
using Components.Portrait;
using Components.Prop.View;
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.ServerEvent;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Async;

namespace Components.ServerEvent.View {
    public class DirectEventView : ModelingView<DirectEventViewModel> {
        [SerializeField]
        private FlagView vFrom;

        [SerializeField]
        private AvatarPortrait avatarPortrait;

        [SerializeField]
        private FlagView vLocation;

        [SerializeField]
        private FlagView vMessage;

        [SerializeField]
        private AutoMoveRectTransform movingMessage;

        [SerializeField]
        private FlagView prefabButton;

        [SerializeField]
        private FlagView vClose;

        [SerializeField]
        private float defaultSeconds;

        [SerializeField]
        private AudioClip audioShow;

        [SerializeField]
        private RectTransform layout;

        [SerializeField]
        private DropPropZone dropPropZone;
        
        /// <summary>
        /// The model whose loop currently owns the view; null when nothing is running.
        /// </summary>
        private DirectEventViewModel _runningModel;
        private readonly ListView<FlagView> _buttons = new ListView<FlagView>();
        /// <summary>
        /// Horizontal scale-in tween, kept so a new repetition can kill the previous one.
        /// </summary>
        private Tween layoutScale;

        public override async Task UpdateView(DirectEventViewModel model) {
            // Only plain direct events are shown here: wrong type, EffectLevel 5 or more (Strong),
            // or Times of zero or less are ignored.
            if (model.EventType != ServerEventType.DirectEvent) {
                return;
            }

            if (model.EffectType != EffectType.Default) {
                return;
            }
            
            if (model.Times <= 0) {
                return;
            }

            // Claiming the token makes any earlier, still-awaiting call skip its remaining
            // repetitions.
            _runningModel = model;
            
            // Example: with Times = 3, a second model arriving during the 2nd showing makes the
            // 3rd check fail, so that showing never starts.
            for (var i = 0; i < model.Times; i++) {
                if (_runningModel == model) {
                    await ShowSingeTime(model);
                }
            }

            // Only clear the token if no newer model has taken over meanwhile.
            if (_runningModel == model) {
                _runningModel = null;
            }
        }

        private async Task UpdateLayoutWithModel(DirectEventViewModel model) {
            vFrom.Show(model.From, true)
                .SetSingleListener(() => { model.OnClickFrom(); });
            
            // With no sender user, the portrait stops and the prop drop zone is hidden. A sender
            // without UserInfo gets an empty UserPropInfo.
            if (model.userOfFrom != null) {
                avatarPortrait.Show (model.userOfFrom.UserInfo ?? new UserPropInfo());
                dropPropZone.gameObject.SetActive (true);
                dropPropZone.SetUserName (model.userOfFrom.Username);
            }
            else {
                avatarPortrait.Stop();
                dropPropZone.gameObject.SetActive (false);
            }
            
            vLocation.Show(model.Location, true)
                .SetSingleListener(() => { model.OnClickLocation(); });
            vMessage.Show(model.Message);

            // One button per model button; a null Buttons array yields zero. Missing views are
            // cloned from prefabButton by CreateButton.
            _buttons.Update((v, i) => {
                var button = model.Buttons[i];
                v.Show(button.Title)
                    .SetSingleListener(() => {
                        button.OnClick();
                        // Clearing the token before Close stops the repetition loop, so the banner
                        // does not reappear.
                        if (button.AutoCloseEventWhenClick) {
                            if (_runningModel == model) {
                                _runningModel = null;
                            }

                            Close();
                        }
                    });
            }, model.Buttons?.Length ?? 0, CreateButton);

            vClose.Show(model.Closeable)
                .SetSingleListener(() => {
                    model.OnClickClose?.Invoke();
                    if (_runningModel == model) {
                        _runningModel = null;
                    }
                    Close();
                });

            // Size the fitter first, then rebuild after a frame once the new texts have been laid
            // out.
            layout.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
            await new WaitForEndOfFrame();
            LayoutRebuilder.ForceRebuildLayoutImmediate(layout);
        }

        private FlagView CreateButton() {
            return Instantiate(prefabButton, prefabButton.transform.parent);
        }

        private async Task ShowSingeTime(DirectEventViewModel model) {
            // Killing runs the OnKill callback, which sets the scale to one. The next line then
            // resets the x scale to zero for the new scale-in.
            layoutScale?.Kill();
            layout.localScale = new Vector3(0, 1, 1);
            gameObject.SetActive(true);
            await UpdateLayoutWithModel(model);
            layoutScale = layout.DOScaleX(1, 0.5f).SetEase(Ease.OutBack).OnKill(() => {
                layout.localScale = Vector3.one;
            });
            App.audioPlayer.PlayOneShot(audioShow, AudioSourceType.Audio);
            await new WaitForEndOfFrame();
            LayoutRebuilder.ForceRebuildLayoutImmediate(layout);

            // Duration: a positive DurationMs wins, e.g. 2500 ms gives 2.5 s. Otherwise the longer
            // of the message scroll time and defaultSeconds is used, e.g. 4 and 3 give 4 s.
            var withMessageSeconds = movingMessage.StartMoveX();
            await new WaitForSeconds(
                model.DurationMs > 0 ? model.DurationMs / 1000f : Mathf.Max(withMessageSeconds, defaultSeconds)
            );
            
            // If a click cleared the token or a newer model owns the view, this showing leaves
            // closing to them.
            if (_runningModel == model) {
                Close();
            }
        }

        private void Close() {
            movingMessage.Stop();
            avatarPortrait.Stop();
            gameObject.SetActive(false);
        }
    }
}
