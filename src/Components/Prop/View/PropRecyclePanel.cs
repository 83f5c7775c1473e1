/*
 * Shows a confirmation panel for recycling a prop. When the prop's recycle entry has rewards, it
 * shows the substitution title and the reward list; when it has none, it shows the abandon
 * description. Showing plays the in animation, and the close and confirm buttons call the model's
 * callback and then play the out animation. A false show flag deactivates the panel and plays the
 * out animation.
 */
using Components.UI;
using Components.UIAnimation;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using Map;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Components.Prop.View
{
    public class PropRecyclePanel : ModelingViewInTime<PropRecyclePanel.Model>
    {
        [Serializable]
        public class Model
        {
            public Property prop;
            public Action onClose;
            public Action onConfirm;
            public bool show = true;
        }

        public FlagView vClose;
        public FlagView vConfirm;

        public FlagView vSubstitutionTitle;
        public FlagView vAbandonDesc;

        // reward
        public PropRewardListView rewardList;

        public UIAnimationInOutPlaylist uiAnim;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (!model.show)
            {
                gameObject.SetActive(false);
                uiAnim.PlayOut();
                return;
            }

            gameObject.SetActive(true);
            AnimResult animResult = uiAnim.PlayIn();

            // When the in animation returns a tween, the reward list is shown again on its
            // completion only for a recycle entry with rewards.
            if (animResult.tween != null)
            {
                rewardList.gameObject.SetActive(false);
                animResult.tween.onComplete = new TweenCallback(() =>
                {
                    if (model.prop.propRecycle.rewards.Length != 0)
                    {
                        rewardList.gameObject.SetActive(true);
                    }
                });
            }

            vClose.SetSingleListener(() =>
            {
                model.onClose();
                uiAnim.PlayOut();
            });
            vConfirm.SetSingleListener(() =>
            {
                model.onConfirm();
                uiAnim.PlayOut();
            });

            ShowUI(model);
        }

        void ShowUI(Model model)
        {
            // propRecycle must be set; an empty reward array selects the abandon layout.
            var isAbandon = model.prop.propRecycle.rewards.Length == 0;

            vSubstitutionTitle.Show(!isAbandon);
            vAbandonDesc.Show(isAbandon);

            rewardList.gameObject.SetActive(!isAbandon);
            if (!isAbandon) UpdateRewards(model.prop.propRecycle.rewards);
        }

        /// <summary>
        /// Each reward becomes a RewardItem with weight 1; the list is marked shown only when there
        /// is at least one item.
        /// </summary>
        void UpdateRewards(PropertyReward[] rewards)
        {
            var rewardItems = new System.Collections.Generic.List<RewardItem>();

            rewardItems.AddRange(rewards.Select(reward => new RewardItem()
            {
                reward = reward,
                weight = 1f
            }));

            rewardList.UpdateModel(new PropRewardListModel
            {
                isShow = rewardItems.Count > 0,
                datas = rewardItems.ToArray()
            });
        }
    }
}
