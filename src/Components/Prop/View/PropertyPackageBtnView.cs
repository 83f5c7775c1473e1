/*
 * Drives the backpack entry button. The model sets visibility and a status, the status picks an
 * animator trigger and a timed tip, and clicks go to the model's callback. PropertyPackageBtnModel
 * derives the status from a collection of props or from a single newly added prop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components;
using Components.UIAnimation;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.UI;
using Nornerio.Bamboo.Common;

namespace Components.Prop.View
{
    public class PropertyPackageBtnView : ModelingViewInTime<PropertyPackageBtnModel>
    {
        public float tipDuration = 3;
    
        public Animator animator;
        public UIAnimationInOutPlaylist uiPlayList;
    
        public Text tip;
        
        private Action onClickEvent;
        
        public GameObject propBtnBG;
        
        private const string CAN_USE = "你有道具可以使用咯";
        private const string WILL_BE_EXPIRED = "道具即将过期，请及时使用";
        private const string NEW_PROP_ENTER = "您购买的道具\"{0}\"在这里";

        protected override void UpdateModel(PropertyPackageBtnModel model, ref float timeTaken)
        {
            gameObject.SetActive(model.isShow);

            if (propBtnBG != null)
                propBtnBG.SetActive(model.isShow);
            
            // When hidden, triggers Exit and keeps the previous click callback and tip.
            if (!model.isShow)
            {
                animator.SetTrigger("Exit");
                return;
            }
                
            onClickEvent = model.onClick;

            // Both reminder statuses share one animation; None and EmptyPackage fall through to
            // Exit.
            switch (model.status)
            {
                case PropertyPackageBtnStatus.HasAvailableProp:
                case PropertyPackageBtnStatus.PropWillBeExpiredQuickly:
                    animator.SetTrigger("AvailableProp");
                    break;
                case PropertyPackageBtnStatus.NewPropEnter:
                    animator.SetTrigger("NewPropEnter");
                    break;
                default:
                    animator.SetTrigger("Exit");
                    break;
            }
            
            PlayTip(model.status, model.propName);
        }
        
        /// <summary>
        /// Statuses without a message leave the text empty, so the tip only plays out.
        /// </summary>
        public void PlayTip(PropertyPackageBtnStatus status, string propName)
        {
            var content = string.Empty;

            switch (status)
            {
                case PropertyPackageBtnStatus.HasAvailableProp:
                    content = CAN_USE;
                    break;
                case PropertyPackageBtnStatus.PropWillBeExpiredQuickly:
                    content = WILL_BE_EXPIRED;
                    break;
                case PropertyPackageBtnStatus.NewPropEnter:
                    content = string.Format(NEW_PROP_ENTER, propName);
                    break;
            }
        
            tip.text = content;
            
            // Sequences use the tip as their id, so this kill drops a pending hide from an earlier
            // tip. A new message then plays in and plays out after tipDuration seconds.
            DOTween.Kill(tip);
            
            uiPlayList.PlayOut();

            if (!string.IsNullOrEmpty(tip.text))
            {
                DOTween.Sequence().SetId(tip)
                    .AppendCallback(() => { uiPlayList.PlayIn(); })
                    .AppendInterval(tipDuration)
                    .AppendCallback(() => { uiPlayList.PlayOut(); });
            }
        }

        public void CloseTip()
        {
            uiPlayList.PlayOut();
        }
        
        public void OnClick()
        {
            if(onClickEvent != null)
                onClickEvent();
        }
    }

    [Serializable]
    public class PropertyPackageBtnModel
    {
        public bool isShow;
        public Action onClick;
        
        public PropertyPackageBtnStatus status;
        
        public string propName;

        /// <summary>
        /// Leaves status at its default and propName null.
        /// </summary>
        public PropertyPackageBtnModel(bool isShow)
        {
            this.isShow = isShow;
        }
        
        /// <summary>
        /// Status priority: no props gives EmptyPackage. Any prop about to expire, judged with the
        /// prop-server time offset, gives PropWillBeExpiredQuickly even if others are unused.
        /// Otherwise any UNUSED prop gives HasAvailableProp, else None.
        /// </summary>
        public PropertyPackageBtnModel(IEnumerable<Property> props)
        {
            isShow = true;
            status = PropertyPackageBtnStatus.None;
            if (props == null || !props.Any())
            {
                status = PropertyPackageBtnStatus.EmptyPackage;
                return;
            }

            if (props.Any(p => p.WillBeExpiredQuickly(App.database.DeltaMsWithPropSvr)))
            {
                status = PropertyPackageBtnStatus.PropWillBeExpiredQuickly;
                return;
            }
            
            if (props.Any(p => p.status == PropertyStatus.UNUSED))
            {
                status = PropertyPackageBtnStatus.HasAvailableProp;
            }
        }
        
        /// <summary>
        /// propName fills the NEW_PROP_ENTER message.
        /// </summary>
        public PropertyPackageBtnModel(Property newProp)
        {
            isShow = true;
            status = PropertyPackageBtnStatus.NewPropEnter;
            propName = newProp.name;
        }
    }
}
