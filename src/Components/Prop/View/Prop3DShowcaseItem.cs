/*
 * One slot in a 3D prop showcase. It holds a PropAndRewardObject and tints its background and
 * frame by level. It shows a multi-prop view or a quantity badge and toggles effect objects.
 * Assigning prop starts a looping DOTween sequence that, every propExpiredCheckInterval seconds,
 * compares the prop's time left with TimeBeforeExpiredInSeconds and toggles the expiring effect.
 * The loop is torn down once a check can be skipped. Reset clears children, listeners, effects and
 * the loop so the slot can be reused.
 */
using System;
using Cheers;
using Components.Attributes;
using UnityEngine;
using DG.Tweening;
using Components.ServerEvent;
using UnityEngine.UI;

namespace Components.Prop.View
{
    public class Prop3DShowcaseItem : MonoBehaviour
    {
        public Transform propRoot;
        PropAndRewardObject _prop;
        /// <summary>
        /// Every assignment restarts expiry tracking, even when the same value is assigned again.
        /// </summary>
        public PropAndRewardObject prop
        {
            get
            {
                return _prop;
            }
            set
            {
                _prop = value;
                UpdateExpiredTime();
            }
        }
        [SerializeField] private TaskRewardsView multiPropView;
        [AllowNone]
        public MeshRenderer box;
        public UI.FlagView vName;
        public UI.FlagView vWeight;
        public UI.FlagView vBtn;
        [AllowNone]
        public UI.FlagView vShell;

        public GameObject brandNewFXGO;

        [Header("道具即将过期特效物体")]
        public GameObject propExpiredFXGO;
        [AllowNone]
        public Animator brandNewFXAnimator;

        public GameObject useFailFXGO;

        [Header("道具过期前TimeBeforeExpired秒认为是即将过期")]
        [SerializeField]
        private float TimeBeforeExpiredInSeconds = 600;

        [Header("道具过期检测时间间隔(秒)")]
        [SerializeField]
        private float propExpiredCheckInterval = 5;

        public UI.FlagView propQuantityView;

        [AllowNone]
        public GameObject selectedFXGO;

        [AllowNone]
        public DragPropView dragPropView;

        [AllowNone]
        public GameObject transferringFXGO;//道具转移特效

        /// <summary>
        /// Set after the brand-new effect has played once; it blocks later changes to that effect
        /// until Reset.
        /// </summary>
        bool _newEffectShowedFlag;

        [SerializeField] private Image bgImage, frameImage;
        private Sequence _propExpiredSequence;
        private Color defaultBgColor, defaultFrameColor;

        /// <summary>
        /// Stores the colours set in the editor so UpdateLevel(null) can restore them.
        /// </summary>
        private void Awake()
        {
            defaultBgColor = bgImage.color;
            defaultFrameColor = frameImage.color;
        }

        public void UpdateLevel(PropAppearanceLevelConfig.ColorConfig colorConfig)
        {
            if (colorConfig == null)
            {
                bgImage.color = defaultBgColor;
                frameImage.color = defaultFrameColor;
            }
            else
            {
                bgImage.color = colorConfig.bgColor;
                frameImage.color = colorConfig.frameColor;
            }
        }

        /// <summary>
        /// Hides the name and shows the multi-prop view with the given items.
        /// </summary>
        public void UpdateMulProp(System.Collections.Generic.IEnumerable<IPropViewItem> datas)
        {
            vName.Show(false);
            multiPropView.gameObject.SetActive(true);
            multiPropView.UpdateModel(datas);
        }

        void UpdateExpiredTime()
        {
            // Skipped when there is no prop, no inner prop or no effect object, or when the prop
            // is already past expiry. Any running loop is then stopped and the effect hidden.
            if (canSkipExpiredCheck())
            {
                ResetPropExpriedRelatedObj();
                return;
            }
            // The old loop is killed first so an item never runs two checks. Kill(false) stops it
            // without running its remaining steps.
            _propExpiredSequence?.Kill(false);
            // The first check comes after one full interval (5 s by default), not at once, and
            // then repeats forever.
            _propExpiredSequence = DOTween.Sequence()
                    .AppendInterval(propExpiredCheckInterval)
                    .AppendCallback(PropExpiredTimeCheck)
                    .SetLoops(-1);
        }

        void PropExpiredTimeCheck()
        {
            // Exceptions from the check are logged rather than propagated.
            try
            {
                if (canSkipExpiredCheck())
                {
                    ResetPropExpriedRelatedObj();
                    return;
                }
                // With the default 600 s threshold, 300 s left turns the effect on and 900 s left
                // turns it off.
                propExpiredFXGO.SetActive(propTimeLeftBeforeExpiredInSeconds <= TimeBeforeExpiredInSeconds);
            }
            catch(Exception e)
            {
                DebugWrapper.LogException(e);
            }
        }

        bool canSkipExpiredCheck()
        {
            // The || order matters: the time-left property dereferences prop.prop, so it is read
            // only after both null tests pass.
            return prop == null || prop.prop == null || propExpiredFXGO == null || propTimeLeftBeforeExpiredInSeconds < 0;
        }

        void ResetPropExpriedRelatedObj()
        {
            _propExpiredSequence?.Kill(false);
            _propExpiredSequence = null;
            if (propExpiredFXGO != null){
                propExpiredFXGO.SetActive(false);
            }
        }

        /// <summary>
        /// Milliseconds to whole seconds, truncated toward zero. For example, 1,500 ms left gives
        /// 1, and 500 ms past expiry gives 0, not -1, so the effect stays on until a full second
        /// past expiry.
        /// </summary>
        long propTimeLeftBeforeExpiredInSeconds => (prop.prop.validTo - App.database.NowMsInPropSvr) / 1000;

        public void Reset()
        {
            propRoot.DestroyChildren();
            multiPropView.ShowLoading(false);
            _newEffectShowedFlag = false;
            SwitchPropGO(false);
            vName.Show(string.Empty);
            vWeight.Show(false);
            vBtn.RemoveAllListener();
            if (brandNewFXGO != null)
            {
                brandNewFXGO.SetActive(false);
            }
            if(useFailFXGO != null)
            {
                useFailFXGO.SetActive(false);
            }
            // The quantity badge is optional and is skipped when unassigned.
            propQuantityView?.Show(false);
            ResetPropExpriedRelatedObj();
        }

        public void SwitchPropGO(bool isShow)
        {
            propRoot.gameObject.SetActive(isShow);
            if (multiPropView != null)
            {
                multiPropView.gameObject.SetActive(isShow);
            }
            if(vShell != null)
            {
                vShell.Show(isShow);
            }
        }

        public void SwitchDragPropView(bool isShow)
        {
            if (dragPropView != null)
            {
                dragPropView.SetActive(isShow);
            }
        }

        public void ShowPropQuantity(int propQuantity)
        {
            // Capped at 99 and shown only above 1: 150 displays "99", while 1 hides the badge.
            var quantity = propQuantity > 99 ? 99 : propQuantity;
            propQuantityView?.Show(quantity > 1);
            propQuantityView?.Show(quantity.ToString());
        }

        [ClickMe]
        public void UpdateBrandNewEffectVisible(bool visible)
        {
            // Once played, even a request to hide is ignored until Reset clears the flag.
            if (_newEffectShowedFlag)
            {
                return;
            }
            if (brandNewFXAnimator != null)
            {
                // Off then on restarts the effect object before the animator is triggered.
                brandNewFXGO.SetActive(false);
                brandNewFXGO.SetActive(visible);
                if (visible)
                {
                    brandNewFXAnimator.SetTrigger("Play");
                    _newEffectShowedFlag = true;
                }
            }
        }

        [ClickMe]
        public void UpdateTransferringEffectVisible(bool visible)
        {
            if (transferringFXGO != null)
            {
                // Off then on re-enables the object so its effect restarts when visible is true.
                transferringFXGO.SetActive(false);
                transferringFXGO.SetActive(visible);
            }
        }

        [ClickMe]
        public void UpdateUseFailedEffectVisible(bool visible)
        {
            if (useFailFXGO != null)
            {
                useFailFXGO.SetActive(false);
                useFailFXGO.SetActive(visible);
            }
        }
    }
}
