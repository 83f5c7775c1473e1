/*
 * Shows a prop grid for one effect mode, optionally padded with empty decoration slots, whose
 * cells can be clicked, dragged onto a user or shaken. UpdateModel rebuilds the cells through the
 * base class, turns off all selection effects, snaps the grid to x = 0 and then calls
 * UpdateDragItem. UpdateDragItem expects itemList.list to hold one view per model.datas entry at
 * the same index. While any cell is being dragged, scroll drag-end and move events are ignored.
 */
using System;
using UnityEngine;
using Components.Effects;
using Components.Prop;
using DG.Tweening;

namespace Components.Prop.View
{
	/// <summary>
	///     道具格子（赢扣道具限制版）
	/// </summary>
	public class PropWinWinPropListView : PropRewardListView
	{
        protected override void UpdateModel (PropRewardListModel model, ref float timeTaken)
        {
            // Models meant for another effect mode leave the current content untouched.
            if (supportMode != model.EffectMode)
            {
                return;
            }
            
            this.model = model;
            
            var realItemCount = itemCount;

            if (useEmptySlot)
            {
                //计算需要至少补足几个装饰位
                var fullRowCount = itemCount / itemShowCount;
                var restCount = itemCount % itemShowCount;
                // Rounds up to a full row: with 7 items and 4 per row, restCount is 3 and one
                // empty slot is added; with 8 items none is added; with 0 items a whole row of 4
                // empties is added.
                var emptyCount = fullRowCount > 0 && restCount == 0 ? 0 : itemShowCount - restCount;

                realItemCount += emptyCount;
            }

            // Unless the model asks to keep the previous position, the current index restarts at
            // the first item.
            if (!model.usePreIdx)
            {
                currentIdx = 0;
            }

            itemList.Update(UpdateView, realItemCount, CreateView);

            if (selectedFXGO != null)
            {
                selectedFXGO.SetActive(false);
            }

            foreach (var item in itemList.list)
            {
                if (item.selectedFXGO != null)
                {
                    item.selectedFXGO.SetActive(false);
                }
            }

            Refresh();

            // A zero-duration tween places the grid at local x = 0 immediately.
            gridLayout.transform.DOLocalMoveX(0, 0);
            UpdateDragItem();
        }

        private void UpdateDragItem()
        {
            for (int i = 0; i < model.datas.SafeLength(); i++)
            {
                var data = model.datas[i];
                if (data is PropItem)
                {
                    var propItem = data as PropItem;
                    var item = itemList.list[i];
                    // A prop-less entry counts as not transferring; transferring props get no drag
                    // handle and no shake.
                    var transferring = propItem.prop?.transferring ?? false;
                    item.UpdateTransferringEffectVisible(transferring);
                    item.dragPropView.SetActive(!transferring);
                    // rewardView is disabled while a prop is pressed and is enabled again only
                    // when the prop is dropped on a user.
                    item.dragPropView.UpdateModel(new DragPropView.Model
                    {
                        onPress = () => { this.rewardView.enabled = false; model.onPressDragProp(); },
                        onDragToUser = (userName) => { this.rewardView.enabled = true; model.onDragPropToUser(propItem.prop, userName); }
                    });

                    item.vBtn.SetSingleListener(() =>
                    {
                        PlaySelectedEff(item);
                        model.clickItemCall?.Invoke(data);
                    });

                    var shakeEffect = item.GetComponentInChildren<ShakeEffect>();
                    if (shakeEffect != null)
                    {
                        shakeEffect.StopShake();
                        if (!transferring)
                        {
                            shakeEffect.StartShake();
                        }
                        else
                        {
                            shakeEffect.StopShake();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否检测到任意item道具正处于拖拽状态
        /// </summary>
        /// <returns></returns>
        private bool IsShowcaseDragging()
        {
            foreach (var item in itemList.list)
            {
                if (item != null && item.dragPropView != null && item.dragPropView.Status == DragPropStatus.Drag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignored while a prop is being dragged, so the scroll does not settle or move under it.
        /// </summary>
        protected override void OnScrollDragEnd()
        {
            if(IsShowcaseDragging())
                return;
            base.OnScrollDragEnd();
        }

        protected override void OnScrollMoved(Vector2 pos)
        {
            if(IsShowcaseDragging())
                return;
            base.OnScrollMoved(pos);
        }
    }
}
