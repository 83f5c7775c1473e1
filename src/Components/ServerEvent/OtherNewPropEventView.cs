/*
 * A queued view that announces a prop another player received. For each model it sets the title
 * and the optional user name, then shows the 3D prop on its root's layer until the hide state has
 * played. If a reward effect prefab is set, it then creates an effect, waits for that effect's
 * completion callback and destroys it. QueueHandledView plays models one after another.
 */
using System;
using System.Collections;
using Components.Prop;
using Components.Prop.View;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ServerEvent
{
    public class OtherNewPropEventView : QueueHandledView<OtherNewPropEventModel>
    {
        [SerializeField]
        Transform                   Prop3dRoot;
        [SerializeField]
        Text                        textTitle;
        [SerializeField]
        Text                        userName;
        [SerializeField]
        Animator                    animator;
        [SerializeField] 
        Components.Prop.PropAndRewardObjectConfig PropSeedConfig;
        [SerializeField]
        PropRewardEffectView        rewardEffectViewPrefab;

        [SerializeField]
        string                      titleFormat = "获得 “{0}”";
        [SerializeField]
        string                      animStateShow = "DaoJuMessageManager";
        [SerializeField]
        string                      animStateHide = "DaoJuMessageClose";

        /// <summary>
        /// Hashed once in Awake from the serialized names; later changes to those strings are not
        /// picked up.
        /// </summary>
        int                         animStateShowHash;
        int                         animStateHideHash;

        PropRewardEffectView        rewardEffectView;

        void Awake()
        {
            animStateShowHash = Animator.StringToHash(animStateShow);
            animStateHideHash = Animator.StringToHash(animStateHide);
        }

        /// <summary>
        /// If the object is disabled during the reward effect, the effect is destroyed here,
        /// because the coroutine that would destroy it stops.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if(rewardEffectView != null)
            {
                Destroy(rewardEffectView.gameObject);
                rewardEffectView = null;
            }
        }

        protected override IEnumerator DoUpdateModel(OtherNewPropEventModel model, Action onComplete)
        {
            textTitle.text = string.Format(titleFormat, model.Property.name);
            if (userName != null)
            {
                userName.text = model.UserName;
            }

            var view = PropSeedConfig.CreateProp(model.Property, Prop3dRoot, false);
            // The spawned prop is moved onto its root's layer, child objects included.
            view.gameObject.SetLayerRecursively(Prop3dRoot.gameObject.layer);

            // Returns once the hide state has been reached and its length has passed.
            yield return PlayAndWait(animator, animStateShowHash, animStateHideHash);
            Destroy(view.gameObject);
            
            if (rewardEffectViewPrefab != null)
            {
                rewardEffectView = Instantiate(rewardEffectViewPrefab);
                // The position, scale and rotation are reset after parenting, so the effect sits
                // at this view's origin at the prefab's scale.
                rewardEffectView.transform.SetParent(transform);
                rewardEffectView.transform.localPosition = Vector3.zero;
                rewardEffectView.transform.localScale = rewardEffectViewPrefab.transform.localScale;
                rewardEffectView.transform.localRotation = Quaternion.identity;

                // Set by the effect's callback and polled once per frame.
                var isFinish = false;
                rewardEffectView.UpdateModel(new PropRewardEffectView.Model
                {
                    userName = model.UserName,
                    prop = model.Property,
                    isExcludeSeedRewardType = true,
                    updateRewardLayer = true,
                    isPlayGetRewardSound = false
                }, () =>
                {
                    isFinish = true;
                });

                while (!isFinish)
                {
                    yield return null;
                }

                Destroy(rewardEffectView.gameObject);
                // Cleared so that OnDisable does not try to destroy the effect again.
                rewardEffectView = null;
            }
        }

        /// <summary>
        /// No extra work once the queue is drained.
        /// </summary>
        protected override void HandleFinish() { }
    }
}
