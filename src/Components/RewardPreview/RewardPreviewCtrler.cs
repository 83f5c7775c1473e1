/*
 * Opens the reward preview for the first previewable clicked reward, first hiding the prop panel.
 * It builds one flat list of previewable rewards across all given props, including open-box option
 * rewards, so the left and right arrows can step through it. Each step calls Show again with the
 * neighbouring reward and the prop that owns it. Close pushes a hidden model that keeps the last
 * onClose.
 */
using Nornerio.Bamboo.Prop.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Prop;
using Components.Prop.Extension;
using Components.Prop.View;
using UnityEngine;
using UnityEngine.Events;

namespace Components.RewardPreview
{
    public class RewardPreviewCtrler : SubCtrler
    {
        private RewardPreviewView.Model model;
        /// <summary>
        /// Before the first Show there is no model, so this reads Hide.
        /// </summary>
        public PropEffectMode Source => model?.source ?? PropEffectMode.Hide;

        public void Show(PropertyReward[] clickedRewards, Property prop, IEnumerable<Property> props,
            PropEffectMode source, bool isCallShowProp, Action<Property> showProp, Action onClose = null)
        {
            var reward = clickedRewards.FirstOrDefault(x => x.IsPreviewable());
            if (reward == null) return;

            // The prop panel is hidden before the preview opens. A Package source maps to
            // PackagePropCtrlerIgnore, and every other source maps to PanelIgnore.
            PushToView(new PropPanel.Model
            {
                isShow = false,
                propEffectMode = source == PropEffectMode.Package ? PropEffectMode.PackagePropCtrlerIgnore : PropEffectMode.PanelIgnore,
            });
            // The index stays -1 when props is null or the reward is not in the list, and then
            // both end flags are true, so both arrows are hidden. Example: with three rewards and
            // the clicked one at index 2, only the left arrow shows.
            var index = -1;
            List<PropertyReward> allRewards = null;
            if (props != null)
            {
                allRewards = props.SelectMany(PreviewableRewards).ToList();
                index = allRewards.IndexOf(reward);
            }

            model = new RewardPreviewView.Model
            {
                isShow = true,
                reward = reward,
                prop = prop,
                isFirstItem = allRewards == null || index == -1 || index == 0,
                isLastItem = allRewards == null || index == -1 || index == allRewards.Count - 1,
                source = source,
                onLeftBtnClick = () => ShowIndex(index - 1),
                onRightBtnClick = () => ShowIndex(index + 1),
                onClose = onClose
            };
            PushToView(model);

            // Out-of-range indices are ignored. The new prop is the first prop that holds the
            // reward directly or in an open-box option. isCallShowProp is true only when the prop
            // changes, so the property window is re-shown only when stepping across props.
            void ShowIndex(int i)
            {
                if (i < 0 || i >= allRewards.Count) return;
                var newReward = allRewards[i];
                var newProp = props.First(p => ContainsReward(p, newReward));
                Show(new[] { newReward }, newProp, props, source,
                    !Equals(newProp, prop), showProp, onClose);
            }

            // 这个方法必须放最后，不然左右按钮的事件在property window show出来以后会丢失
            if (isCallShowProp) showProp?.Invoke(prop);
        }

        /// <summary>
        /// The onClose from the last model is passed on, so the view's Close still invokes it.
        /// </summary>
        public void Close()
        {
            PushToView(new RewardPreviewView.Model
            {
                isShow = false,
                onClose = model?.onClose
            });
        }


        /// <summary>
        /// Direct previewable rewards come first, followed by the previewable rewards from every
        /// option of the prop's first openBox reward. This order sets the arrow navigation order.
        /// </summary>
        IEnumerable<PropertyReward> PreviewableRewards(Property prop)
        {
            var normalRewards = prop._rewards.Where(x => x.IsPreviewable());
            var openBoxReward = prop._rewards.FirstOrDefault(x => x.type == PropertyRewardType.openBox);
            if (openBoxReward != null)
            {
                var optionRewards = openBoxReward.rewardSelectOptions.SelectMany(x => x.rewards)
                    .Where(x => x.IsPreviewable());
                normalRewards = normalRewards.Concat(optionRewards);
            }

            return normalRewards;
        }

        /// <summary>
        /// Uses the same lookup as PreviewableRewards, so any reward in the navigation list can be
        /// matched back to its prop.
        /// </summary>
        bool ContainsReward(Property prop, PropertyReward reward)
        {
            var rewards = prop._rewards;
            if (rewards.Contains(reward)) return true;
            var openBoxReward = rewards.FirstOrDefault(x => x.type == PropertyRewardType.openBox);
            return openBoxReward != null && openBoxReward.rewardSelectOptions.Any(x => x.rewards.Any(y => y == reward));
        }
    }
}
