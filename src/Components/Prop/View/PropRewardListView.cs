/*
 * Shows a paged horizontal list of prop or reward slots. UpdateModel acts only when the model's
 * effect mode equals supportMode. It stores the model, pads the slot count to whole pages when
 * useEmptySlot is set, builds the slot views through itemList and clears selection effects.
 * Refresh treats currentIdx as the first visible slot: it clamps it to 0..moveCount, then syncs
 * the scroll position, the arrow buttons and which slots show their props. The arrow buttons move
 * by a page, while scrolling and drag end re-derive currentIdx from the scroll position.
 */
using System;
using System.Linq;
using Common.GameModel.Model;
using Components.Attributes;
using Components.Prop.Extension;
using Components.UI;
using Generic;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Prop.View
{
    public class PropRewardListView : ModelingViewInTime<PropRewardListModel> 
    {
        public PropEffectMode supportMode;
        public PropAndRewardObjectConfig apprConfig;
        public Prop3DShowcaseItem rewardItemPrefab;
        public ScrollRect rewardView;
        public UIEndDragCapture dragHandler;
        public FlagView vLastBtn;
        public FlagView vNextBtn;
        public GridLayoutGroup gridLayout;
        public int itemShowCount = 3;
        public bool centerItems = false;
        public bool useEmptySlot;
        [AllowNone]
        public GameObject selectedFXGO;

        protected PropRewardListModel model;
        protected ListView<Prop3DShowcaseItem> itemList = new ListView<Prop3DShowcaseItem>();
        protected int currentIdx = 0;

        protected int itemCount { get { return model.datas.SafeLength(); } }
        /// <summary>
        /// Number of slot positions the page can advance: 7 items, 3 shown and 2 padding slots give
        /// 7 + 2 − 3 = 6. Without padding and with fewer items than shown, the value is negative,
        /// for example 2 − 3 = −1.
        /// </summary>
        protected int moveCount { get { return itemCount + padCount - itemShowCount; } }

        /// <summary>
        /// Padding slots that fill the last page: 7 items at 3 per page give 2, 6 items give 0, and
        /// 2 items give 1. With 0 items it gives 3, because fewer items than shown always pad up to
        /// a full page.
        /// </summary>
        private int padCount
        {
            get
            {
                if (!useEmptySlot)
                    return 0;
                int modCount = itemCount % itemShowCount;
                return itemCount >= itemShowCount && modCount == 0 ? 0 : itemShowCount - modCount;
            }
        }

        private void Awake()
        {
            // The prefab stays hidden as a template; CreateView clones it under the same parent.
            rewardItemPrefab.gameObject.SetActive(false);
            rewardView.onValueChanged.AddListener(OnScrollMoved);
            dragHandler.m_EndDragEvent.AddListener(OnScrollDragEnd);
            vLastBtn.SetSingleListener(() =>
            {
                // A page step can overshoot; Refresh clamps currentIdx back into range.
                GotoIdxByOffset(-itemShowCount);
            });
            vNextBtn.SetSingleListener(() =>
            {
                GotoIdxByOffset(itemShowCount);
            });
        }

        protected override void UpdateModel(PropRewardListModel model, ref float timeTaken)
        {
            //不是支持的显示模式 则不设置 不显示
            if (supportMode != model.EffectMode)
            {
                // The model is not stored in this case, so the view keeps its previous model and
                // state.
                return;
            }
            this.model = model;
            // The local copy adds the same padding as padCount, so itemList receives the padded
            // slot count.
            int itemCount = this.itemCount;
            if(useEmptySlot)
            {
                int cycleCount = itemCount / itemShowCount;
                int modCount = itemCount % itemShowCount;
                int toPadCount = cycleCount > 0 && modCount == 0 ? 0 : (itemShowCount - modCount);
                itemCount += toPadCount; 
            }
            // With usePreIdx the page position survives the update; otherwise the list returns to
            // its first page.
            if (!model.usePreIdx)
                currentIdx = 0;
            itemList.Update(UpdateView, itemCount, CreateView);

            if(selectedFXGO!= null)
                selectedFXGO.SetActive(false);
            foreach(var v in itemList.list)
            {
                if(v.selectedFXGO!=null)
                    v.selectedFXGO.SetActive(false);
            }
            Refresh();
        }

        /// <summary>
        /// 刷新显示数量波动 在外部数据发生变化或者内部数据发生变化的时候可外调
        /// </summary>
        public void Refresh()
        {
            // Hidden when isShow is false or when there is no data; nothing else is refreshed.
            if (model.isShow == false || model.datas.SafeLength() == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            ClampCurrentIdx();

            if (moveCount != 0)
            {
                // For example, currentIdx 3 with moveCount 6 gives a normalized x of 0.5.
                float scrollPos = (float)currentIdx / moveCount;
                rewardView.normalizedPosition = rewardView.normalizedPosition.WithNewX(scrollPos);
            }
            else
            {
                rewardView.normalizedPosition = rewardView.normalizedPosition.WithNewX(0);
            }
            int leftIdx = currentIdx - 1;
            int rightIdx = currentIdx + 1;
            // The back arrow shows while currentIdx > 0, and the next arrow while currentIdx <
            // moveCount.
            vLastBtn.Show(leftIdx >= 0);
            vNextBtn.Show(rightIdx <= moveCount);
            // Only data slots are switched, because padding slots hold no prop. For example,
            // currentIdx 3 with 3 shown makes slots 3–5 show their props.
            for (int i = 0; i < itemCount; i++)
            {
                var inRange = currentIdx <= i && i <= currentIdx + itemShowCount - 1;
                itemList.list[i].SwitchPropGO(inRange);
            }
            // Centering applies only when the items do not fill one page; otherwise the left
            // padding is reset.
            if (itemCount < itemShowCount && centerItems)
            {
                Center(itemCount);
            }
            else
            {
                gridLayout.padding.left = 0;
            }
            //布局组件有时会不生效 强制刷新一下
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        private void Center(int itemCount)
        {
            float cellWidth = gridLayout.cellSize.x;
            float cellSpace = gridLayout.spacing.x;
            // Half the unused width: 1 item of 3, with cell 100 and spacing 10, gives (2 × 110) /
            // 2 = 110.
            var availWidth = (itemShowCount - itemCount) * (cellWidth + cellSpace) / 2;
            gridLayout.padding.left = (int)availWidth;
        }

        protected Prop3DShowcaseItem CreateView()
        {
            return Instantiate(rewardItemPrefab, rewardItemPrefab.transform.parent, false);
        }

        protected void PlaySelectedEff(Prop3DShowcaseItem view)
        {
            if(selectedFXGO!= null)
            {
                selectedFXGO.SetActive(false);
                selectedFXGO.transform.SetParent(view.transform, false);
                selectedFXGO.SetActive(true);
            }
        }

        protected void UpdateView(Prop3DShowcaseItem view, int idx)
        {
            // Padding slots (idx beyond the data) stop after the reset and stay empty.
            view.Reset();
            if (idx >= model.datas.SafeLength())
                return;
            var item = model.datas[idx];
            view.vName.Show(true);
            view.propRoot.gameObject.SetActive(true);
            view.vBtn.SetSingleListener(() =>
            {
                PlaySelectedEff(view);
                model.clickItemCall?.Invoke(item);
                // Turns off every slot's own selection effect, then turns this slot's on, so only
                // one slot shows as selected.
                foreach (var v in itemList.list)
                {
                    if (v.selectedFXGO != null)
                        v.selectedFXGO.SetActive(false);
                }
                if (view.selectedFXGO != null)
                    view.selectedFXGO.SetActive(true);
            });
            if (item is PropItem)
            {
                var data = item as PropItem;
                view.vName.Show(data.prop.name);
                view.ShowPropQuantity(data.count);
                view.prop = apprConfig.CreateProp(data.prop, view.propRoot, false);
                // The new and failed markers appear only on slots that are on the visible page
                // when this update runs, using the same range as Refresh.
                bool foundMsgInRange = currentIdx <= idx && idx < (currentIdx + itemShowCount);
                view.UpdateBrandNewEffectVisible(foundMsgInRange && data.isBrandNewProp);
                view.UpdateUseFailedEffectVisible(foundMsgInRange && data.isUseFailedProp);
            }
            else if (item is RewardItem)
            {
                var data = item as RewardItem;
                view.vName.Show(data.reward.GetName());
                // The weight is shown as a percentage only when it lies strictly between 0 and 1;
                // for example, 0.25 shows 25%, and 1 hides it.
                view.vWeight.Show(data.weight > 0 && data.weight < 1).Show($"概率: {data.weight:P0}");
                view.prop = apprConfig.CreateReward(data.reward, view.propRoot, false);
            }
            else if (item is SelectableRewardItem)
            {
                var data = item as SelectableRewardItem;
                // The first reward names the option. A single reward is built directly, while
                // several rewards go to UpdateMulProp with weight 1.0.
                view.vName.Show(data.option.rewards[0].GetName());
                if (data.option.rewards.Length == 1)
                {
                    view.prop = apprConfig.CreateReward(data.option.rewards[0], view.propRoot, false);
                }
                else
                {
                    view.UpdateMulProp(data.option.rewards.Select(x => new RewardItem() { reward = x, weight = 1.0 }));
                }
            }
        }

        void GotoIdxByOffset(int offset)
        {
            currentIdx += offset;
            Refresh();
        }

        protected virtual void OnScrollMoved(Vector2 pos)
        {
            // Math.Round rounds halves to even: x 0.4 × 6 gives 2.4, which becomes 2, and x 0.25 ×
            // 6 gives 1.5, which becomes 2.
            var target = (int)Math.Round(rewardView.normalizedPosition.x * moveCount);
            currentIdx = target;
            Refresh();
        }

        protected virtual void OnScrollDragEnd()
        {
            // An offset of 0 only refreshes, which snaps the scroll to the exact position of the
            // rounded page.
            GotoIdxByOffset(0);
        }

        private void ClampCurrentIdx()
        {
            var minIdx = 0;
            // With 7 data items, 3 per page and 2 pads, there are 9 slots and maxIdx is 9 − 3 = 6;
            // with 6 items maxIdx is 3.
            var maxIdx = Math.Max(0, moveCount);
            // Because maxIdx is at least 0, a negative moveCount still leaves currentIdx at 0.
            if (currentIdx < minIdx)
            {
                currentIdx = minIdx;
            }
            if (currentIdx > maxIdx)
            {
                currentIdx = maxIdx;
            }
        }
    }
}
