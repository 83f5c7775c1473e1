/*
 * Shows a paged grid of props for one effect mode through a ScrollGrid. UpdateModel pads
 * model.datas so that every page of columns × rows cells ends with a prop-store entry and its
 * unused cells hold blank props. It then hands the padded count and two callbacks to the grid.
 * OnUpdateItem fills a cell from the padded data at its index, and OnItemVisible turns the 3D
 * prop, the drag handle and the effects on or off with the cell's visibility. A single shared
 * selection effect is moved under whichever prop was clicked.
 */
using System;
using System.Collections.Generic;
using Bamboo.Extensions;
using UnityEngine;
using Components.GamePropsStore.Scripts.View;
using Components.UI;
using Random = UnityEngine.Random;

namespace Components.Prop.View
{
	/// <summary>
	///     道具道具列表（快捷属性）
	/// </summary>
    public class ShortcutPropListView : ModelingViewInTime<PropRewardListModel>
    {
        public PropEffectMode supportMode;
        public PropAndRewardObjectConfig apprConfig;

        public ScrollGrid scrollGrid;

        [SerializeField] private PropAppearanceLevelConfig levelConfig;

        public GameObject selectedFXGO;

        private PropRewardListModel model;
        
        protected override void UpdateModel (PropRewardListModel model, ref float timeTaken)
        {
            if (supportMode != model.EffectMode)
            {
                return;
            }

            // this.model is the caller's object, so the padded array below also replaces the
            // caller's datas.
            this.model = model;
            
            // Despite its name this holds a row count, used as the page height: 10 props in 4
            // columns with at most 3 rows give min(3, 3) = 3 rows, which is a 12-cell page.
            var itemCount = CalculateRowCount(model.datas.Length, scrollGrid.GetColCount(), scrollGrid.GetMaxRowCount());
            // Blank cells are PropItem(null), and each page ends with a prop-store UIItem.
            this.model.datas = ProcessModel(this.model.datas, itemCount, scrollGrid.GetColCount(), () => new PropItem(null), 
                () => new UIItem(UIItemType.PropStore));
            
            var scrollModel = new ScrollGrid.Model
            {
                isUsePreOffset = model.usePreIdx,
                dataCount = this.model.datas.SafeLength(),
                OnUpdateItem = OnUpdateItem,
                OnItemVisible = OnItemVisible,
            };
            scrollGrid.UpdateModel(scrollModel);

            if (selectedFXGO != null)
            {
                selectedFXGO.SetActive(false);
            }
        }

        int CalculateRowCount(int itemCount, int colCount, int maxRowCount)
        {
            // Adds one row beyond itemCount / colCount, capped at maxRowCount, so 8 props in 4
            // columns give 3 rows, which leaves space for the end entry; 0 props give 1 row.
            return Mathf.Min(itemCount / colCount + 1, maxRowCount);
        }

        public class ProcessShortcutPropList
        {
            /// <summary>
            /// Each page is colCount × maxRowCount long and ends with getEndT(). With 4 columns, 2
            /// rows and 10 items, an end entry is inserted before item 7, and the 11 entries are
            /// followed by 4 blanks and a final end, giving 16 cells over two pages. An empty input
            /// yields 7 blanks and one end.
            /// </summary>
            public static List<T> ProcessModel<T>(IReadOnlyList<T> model, int maxRowCount, int colCount, Func<T> getBlankT, Func<T> getEndT)
            {
                var list = new List<T>();
                // A page holds one real item fewer than its size, reserving its last cell for the
                // end entry.
                var maxItemSize = colCount * maxRowCount - 1;
                for (var i = 0; i < model.Count; i++)
                {
                    if (i % maxItemSize == 0 && i != 0)
                    {
                        list.Add(getEndT());
                    }
                    list.Add(model[i]);
                }

                var blankItemSize = 0;
                if (list.Count % (colCount * maxRowCount) != 0 || list.Count == 0)
                {
                    blankItemSize = colCount * maxRowCount - list.Count % (colCount * maxRowCount) - 1;
                }

                for (var i = 0; i < blankItemSize; i++)
                {
                    list.Add(getBlankT());
                }
                list.Add(getEndT());
                
                return list;
            }
        }

        private IPropViewItem[] ProcessModel(IReadOnlyList<IPropViewItem> model, int maxRowCount, int colCount, Func<IPropViewItem> getBlankT, Func<IPropViewItem> getEndT)
        {
            return ProcessShortcutPropList.ProcessModel(model: model, maxRowCount: maxRowCount, colCount: colCount, getBlankT: getBlankT, getEndT: getEndT)
            .ToArray();
        }

        private void OnUpdateItem(Transform cellTrans, int index)
        {
            // Every part of the cell is reset first, so an index past the data leaves an empty
            // cell and nothing from an earlier fill remains.
            var itemView = cellTrans.GetComponentInChildren<Prop3DShowcaseItem>(true);

            itemView.Reset();

            var ps = cellTrans.GetComponentInChildren<ShortcutPropStoreView>(true);
            ps.UpdateView(null, false);
            
            itemView.UpdateLevel(null);

            if (index < model.datas.SafeLength())
            {
                var data = model.datas[index];
                // The 3D showcase is only shown for props; a UIItem cell shows the store entry
                // instead.
                itemView.gameObject.SetActive(data is PropItem);
                if (data is PropItem)
                {
                    var propItem = data as PropItem;
                    
                    // Blank padding props keep their place in the grid but hide the model and the
                    // drag handle.
                    if (propItem.prop == null)
                    {
                        itemView.propRoot.gameObject.SetActive(false);
                        itemView.dragPropView.gameObject.SetActive(false);
                    }
                    else
                    {
                        itemView.propRoot.gameObject.SetActive(true);
                        itemView.dragPropView.gameObject.SetActive(true);
                        itemView.dragPropView.SetActive(!propItem.prop.transferring);
                        itemView.vBtn.SetSingleListener(() =>
                        {
                            PlaySelectedEff(itemView);
                            model.clickItemCall?.Invoke(data);
                        });
                        itemView.dragPropView.UpdateModel(new DragPropView.Model
                        {
                            onPress = model.onPressDragProp,
                            onDragToUser = (userName) => { model.onDragPropToUser(propItem.prop, userName); }
                        });
                        itemView.vName.Show(propItem.prop.name);
                        itemView.ShowPropQuantity(propItem.count);
                        itemView.prop = apprConfig.CreateProp(
                            propItem.prop,
                            itemView.propRoot
                        );
                        itemView.UpdateLevel(levelConfig.GetColorConfig(propItem.prop.Appearance.Level, PropAppearanceLevelConfig.LevelConfigType.Package));
                    }
                }
                else if (data is UIItem)
                {
                    var itemType = (data as UIItem).ItemType;
                    switch (itemType)
                    {
                        case UIItemType.None:
                            break;
                        case UIItemType.PropStore:
                            ps.UpdateView(model.ClickPropStore, true);
                            break;
                        // Any UIItem type other than None and PropStore throws
                        // ArgumentOutOfRangeException.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        private void OnItemVisible(Transform cellTrans, int index, bool isVisible)
        {
            if (index < model.datas.SafeLength())
            {
                var data = model.datas[index];
                if (data is PropItem)
                {
                    var propItem = data as PropItem;
                    var itemView = cellTrans.GetComponentInChildren<Prop3DShowcaseItem>();
                    itemView.SwitchPropGO(isVisible);
                    itemView.SwitchDragPropView(isVisible);
                    // Each effect is shown only while the cell is visible and the prop carries
                    // that flag; a blank prop counts as not transferring.
                    itemView.UpdateBrandNewEffectVisible(isVisible && propItem.isBrandNewProp);
                    itemView.UpdateUseFailedEffectVisible(isVisible && propItem.isUseFailedProp);
                    itemView.UpdateTransferringEffectVisible(isVisible && propItem.prop?.transferring == true);
                }
            }
        }

        private void PlaySelectedEff(Prop3DShowcaseItem view)
        {
            if (selectedFXGO != null)
            {
                // Deactivating the effect before moving it and activating it afterwards lets it
                // start again under the newly clicked item. SetParent with false keeps its local
                // offset relative to the new parent.
                selectedFXGO.SetActive(false);

                selectedFXGO.transform.SetParent(view.transform, false);
                selectedFXGO.SetActive(true);
            }
        }
    }
}
