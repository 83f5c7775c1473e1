/*
 * Shows a short detail panel for a prop of one effect mode, with its name, description, reward
 * list, an optional use button, a close button and a per-second countdown. UpdateModel stores
 * onComplete, resets the panel and enters the show state. The show state draws the rewards at once
 * and again after dataUpdater finishes filling the seed rewards. The use button, the close button
 * or the countdown reaching zero leads to Close, which plays the Close trigger, kills the tweens,
 * hides the panel and then runs the stored onComplete.
 */
using System;
using System.Collections.Generic;
using Bamboo.Extensions;
using Components.Prop;
using Components.UI;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Prop.View
{
	/// <summary>
	///		使用道具的简要详情
	/// </summary>
	public class UsePropOutlineView : ModelingViewObservable<UsePropOutlineView.Model>
    {
        [Serializable]
        public class Model
        {
            public PropEffectMode propEffectMode;
            public Property prop;
            /// <summary>
            /// 详情关闭回调。点叉号关闭时参数为true，倒计时结束关闭时参数为false。
            /// </summary>
            public Action<bool> onShowStateClose;
            public Action<Property> onUse;
            public bool canBeUsedDirectly = true;
        }

        [SerializeField] private PropEffectMode supportPropEffectMode;
        
        [SerializeField] private FlagView propName;
        [SerializeField] private FlagView propDesc;
        [SerializeField] private PropRewardListView propRewardListView;
        
        [SerializeField] private ButtonView closeBtn;
        [SerializeField] private ButtonView useBtn;
        
        [SerializeField] private int countdownDuration;
        [SerializeField] private FlagView countdownTip;
        
        [SerializeField] private Image waitingProgressImg;
        [SerializeField] private float rotateDuration;
        
        [SerializeField] private GameObject useGO;
        [SerializeField] private GameObject waitingGO;
        
        [SerializeField] private FlagView failTipGO;
        [SerializeField] private float failTipDuration;
        
        [SerializeField] private Animator animator;

        private Action onCompleteAction;

        private IDisposable fillPropSubcrib;

        public override void UpdateModel(Model model, Action onComplete)
        {
            // Models for other effect modes complete immediately without touching the panel.
            if (model.propEffectMode != supportPropEffectMode)
            {
                onComplete?.Invoke();
                return;
            }
            
            gameObject.SetActive(false);

            propName.Show(model.prop.name);
            propDesc.Show(model.prop.description ?? string.Empty);
            
            // Kept so that Close can report completion later, whichever way the panel is closed.
            onCompleteAction = onComplete;
            
            useBtn.gameObject.SetActive(model.canBeUsedDirectly);
            useBtn.SetSingleListener(() =>
            {
                // onUse runs before Close and therefore before onComplete.
                model.onUse(model.prop);
                Close();
            });

            Reset();
            gameObject.SetActive(true);
            
            SwitchToShowState(model);
        }

        private void SwitchToShowState(Model model)
        {
            // Disposing the previous subscription stops an earlier fill from redrawing the list
            // with another prop.
            fillPropSubcrib?.Dispose();
            ShowPropRewards(model.prop);
            fillPropSubcrib = Components.App.dataUpdater
                .FillSeedReward(model.prop)
                .Subscribe(prop => {}, () =>
                {
                    // Redraws after the fill completes and sets usePreIdx so the list is asked to
                    // keep its previous index.
                    ShowPropRewards(model.prop, true);
                });
            
            useGO.SetActive(true);
            closeBtn.gameObject.SetActive(true);
            closeBtn.SetSingleListener(() =>
            {
                Close();
                // The close button calls Close first, so onComplete runs before
                // onShowStateClose(true).
                model.onShowStateClose?.Invoke(true);
            });
            
            KillDotweenAnim();

            var duration = (float)countdownDuration;
            // Tagged with countdownTip as its id so that KillDotweenAnim can stop it. With
            // countdownDuration 5, the tip reads 4s after one second and counts down to 1s; at the
            // fifth tick the panel closes and reports false.
            DOTween.Sequence()
                .SetId(countdownTip)
                .AppendInterval(1.0f)
                .AppendCallback(() =>
            {
                --duration;
                if (duration > 0)
                {
                    var str = $"{duration}s";
                    countdownTip.Show(str);
                }
                else
                {
                    Close();
                    model.onShowStateClose?.Invoke(false);
                }
            })
            .SetLoops(-1);
            
            animator.SetTrigger("Open");
        }

        private void Reset()
        {
            useGO.SetActive(false);
            waitingGO.SetActive(false);
            failTipGO.Show(false);
            closeBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Both tweens are killed through the object used as their id.
        /// </summary>
        private void KillDotweenAnim()
        {
            DOTween.Kill(countdownTip);
            DOTween.Kill(waitingProgressImg);
        }

        private void Close()
        {
            animator.SetTrigger("Close");
            
            KillDotweenAnim();
            
            gameObject.SetActive(false);
            
            onCompleteAction?.Invoke();
        }

        /// <summary>
        /// 显示详情层可能的附加内容
        /// </summary>
        /// <param name="prop">数据模型</param>
        private void ShowPropRewards(Property prop, bool usePreviousIdx = false)
        {
            // Each reward is listed with weight 1; a null prop gives an empty, hidden list.
            var datas = new List<RewardItem>();
            if (prop != null)
            {
                foreach (var v in prop.rewards)
                {
                    datas.Add(new RewardItem
                    {
                        reward = v,
                        weight = 1,
                    });
                }
            }
            propRewardListView.UpdateModel(new PropRewardListModel
            {
                isShow = datas.Count > 0,
                datas = datas.ToArray(),
                usePreIdx = usePreviousIdx,
            });
        }
        
        /// <summary>
        /// 刷新附加内容
        /// </summary>
        public void RefreshRewardList()
        {
            propRewardListView.Refresh();
            // Turning the list off and on again re-runs its disable and enable handlers after the
            // refresh.
            propRewardListView.gameObject.SetActive(false);
            propRewardListView.gameObject.SetActive(true);
        }
    }
}
