/*
 * Shows or hides the local player's delegated panel from a DelegatePlayingModel. Each change plays
 * an appear or disappear sound and animator trigger and wires the cancel button to the model's
 * onCancel. It also toggles a set of objects that are visible only while not delegated. Every
 * update first kills the previous delayed hide, so a quick hide-then-show leaves no pending
 * deactivation. Clean hides the panel through the scene-switch cleaner interface.
 */
using UnityEngine;
using DG.Tweening;
using Components;
using System;
using Components.Audio;
using GameBase;

namespace Common
{
    public class DelegatePlayingView : ModelingViewInTime<DelegatePlayingModel>, Components.SceneSwitch.ICleaner
    {
        [SerializeField]
        GameObject selfDelegatedView;

        [SerializeField]
        UnityEngine.UI.Button btnCancel;

        [SerializeField]
        GameObject[] hiddenWhenDelegating;

        [SerializeField]
        bool showDebugInfo;

        [SerializeField]
        Animator animator;
        
        [SerializeField]
        AnimationClip disappearClip;

        [SerializeField]
        AudioClip appearAudioClip;

        [SerializeField]
        AudioClip disappearAudioClip;


        const string appearTrigerName = "appear";
        const string disappearTrigerName = "disappear";


        protected override void UpdateModel(DelegatePlayingModel model, ref float timeTaken)
        {
            if (showDebugInfo) {
                PrettyLog.Log("Delegate Status: {0}", model.isDelegated.printArray(","));
            }

            // Listeners are cleared on every update so repeated updates never stack cancel
            // handlers; only the self-delegated branch adds one back.
            btnCancel.onClick.RemoveAllListeners();

            // Kills any sequence tagged with this view, which is the delayed hide below; without
            // it, a hide scheduled by an earlier update could switch the panel off right after it
            // is shown again.
            DOTween.Kill(this);
            if (model.IsSelfDelegated) {
                selfDelegatedView.SetActive(true);

                App.audioPlayer.PlayOneShot(appearAudioClip);
                animator.SetTrigger(appearTrigerName);

                // onCancel is read at click time, so a null callback makes the button do nothing.
                btnCancel.onClick.AddListener(() => {
                    if (model.onCancel != null) {
                        model.onCancel();
                    }
                });

            } else {

                App.audioPlayer.PlayOneShot(disappearAudioClip);
                animator.SetTrigger(disappearTrigerName);


                // Hides the panel only after the disappear clip's length so the animation can
                // finish; SetId(this) lets the Kill above cancel it.
                DOTween.Sequence().AppendInterval(disappearClip.length).AppendCallback(()=> {
                    selfDelegatedView.SetActive(false);
                }).SetId(this);
            }

            if (hiddenWhenDelegating != null) {
                foreach (var one in hiddenWhenDelegating) {
                    if (one != null) {
                        // These objects are the inverse of the panel: visible only while the
                        // player is not self-delegated. Null entries are skipped.
                        one.SetActive(!model.IsSelfDelegated);
                    }
                }
            }


        }

        public void Clean()
        {
            selfDelegatedView.SetActive(false);
        }
    }


    [System.Serializable]
    [GameBase.EventQueueMessage("", "game.common")]
    public class DelegatePlayingModel
    {
        public bool[] isDelegated;

        public int viewIdx;

        public bool isDelegate;

        /// <summary>
        /// 取消托管
        /// </summary>
        public Action onCancel;

        /// <summary>
        /// Index 0 of isDelegated is taken as the local player. Without that array, isDelegate
        /// counts only when viewIdx is 0; e.g. isDelegate true with viewIdx 2 gives false, and
        /// isDelegated {false, true} also gives false.
        /// </summary>
        public bool IsSelfDelegated {
            get {
                if (isDelegated == null || isDelegated.Length == 0) {
                    return viewIdx == 0 ? isDelegate : false;
                } else {
                    return isDelegated[0];
                }
            }
        }

        public DelegatePlayingModel() { }

        public DelegatePlayingModel(bool isDelegate, int viewIdx = 0, Action onCancel = null) {
            this.isDelegate = isDelegate;
            this.viewIdx = viewIdx;
            this.onCancel = onCancel;
        }
    }
}
