/*
 * Shows a popup for a newly gained prop, but only when the model's effect mode matches this view's
 * mode. The Show coroutine sets the title and wires the use, use-directly and close buttons; each
 * button switches to the fast close animation. It then spawns the 3D prop, plays the show
 * animation and vibrates. It polls the animator until a closing state is reached and waits that
 * state's length. Finally it destroys the prop and reports whether the prop was used.
 */
using System;
using System.Collections;
using Components.Attributes;
using Components.Prop;
using Components.UI;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ServerEvent
{
    public class NewPropEventView : ModelingViewObservable<NewPropEventModel>
    {
        [SerializeField] 
        string                titleFormat = "获得 “{0}”";
        [SerializeField]
        PropEffectMode                propEffectMode;
        [SerializeField]
        Transform             Prop3dRoot;
        [SerializeField]
        Text                  textTitle;
        [SerializeField]
        Animator              animator;
        [SerializeField] 
        Components.Prop.PropAndRewardObjectConfig PropSeedConfig;
        [SerializeField]
        FlagView              vUse;
        [SerializeField]
        [AllowNone]
        FlagView              vUseDirectly, vClose;
        [SerializeField]
        string                showAnim;
        [SerializeField]
        string                showCanUseAnim;
        [SerializeField]
        string                closeAnim;
        [SerializeField]
        string                closeFastAnim;

        public override void UpdateModel(NewPropEventModel model, Action onComplete)
        {
            // A model for a different mode completes at once, so whoever waits on onComplete is
            // not left blocked.
            if (model.propEffectMode != propEffectMode)
            {
                onComplete?.Invoke();
                return;
            }

            StartCoroutine(Show(model, onComplete));
        }

        IEnumerator Show(NewPropEventModel model, Action onComplete)
        {
            textTitle.text = string.Format(titleFormat, model.Property.name);

            var fireCloseFast = false;
            var isPropUsed = false;
            // The use button appears only when the model allows use.
            vUse.Show(model.canUse)
                .SetSingleListener(() =>
                {
                    isPropUsed = true;
                    fireCloseFast = true;
                    animator.Play(closeFastAnim);
                    // Hiding the use button after the first press stops a second use.
                    vUse.Show(false);
                    model.onClickProp(model.Property);
                });
            
            // These two buttons may be absent; when a field is null the whole Show and listener
            // chain is skipped. Each is shown only when its callback is set.
            vUseDirectly?.Show(model.onUseDirectly != null)
                .SetSingleListener(() =>
                {
                    isPropUsed = true;
                    fireCloseFast = true;
                    animator.Play(closeFastAnim);
                    model.onUseDirectly(model.Property);
                });

            vClose?.Show(model.onClose != null)
                .SetSingleListener(() =>
                {
                    fireCloseFast = true;
                    animator.Play(closeFastAnim);
                    model.onClose();
                });
            var view = PropSeedConfig.CreateProp(model.Property, Prop3dRoot, false);

            // Props that can be used get their own show animation.
            var realShow = model.canUse ? showCanUseAnim : showAnim;
            animator.Play(realShow);
            Vibrate(propEffectMode);

            // A natural close only counts after the show state has been seen, so a close state
            // left over from before does not end the wait at once.
            var hitShow = false;
            var clsInfo = default(AnimatorStateInfo);
            while (true)
            {
                clsInfo = animator.GetCurrentAnimatorStateInfo(0);
                // Once a button was pressed, only the fast close state ends the wait.
                if (fireCloseFast && clsInfo.IsName(closeFastAnim))
                {
                    break;
                }

                if (!fireCloseFast && hitShow && clsInfo.IsName(closeAnim))
                {
                    break;
                }

                if (clsInfo.IsName(realShow))
                {
                    hitShow = true;
                }

                yield return null;
            }

            // Waits for the length of the closing state that ended the loop, so the prop is
            // removed after that animation's length.
            yield return new WaitForSeconds(clsInfo.length);
            Destroy(view.gameObject);
            // The model learns whether the prop was used before the caller's completion callback
            // runs.
            model.onComplete?.Invoke(isPropUsed);
            onComplete?.Invoke();
        }

        /// <summary>
        /// Tip mode gets a medium haptic, Window mode a heavy one, and other modes none.
        /// </summary>
        void Vibrate(PropEffectMode propEffectMode)
        {
            switch (propEffectMode)
            {
                case PropEffectMode.Tip:
                    
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                    break;
                case PropEffectMode.Window:
                    
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                    break;
            }
        }
    }
}
