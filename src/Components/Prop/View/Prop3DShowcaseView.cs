/*
 * Presents prop items as a 3D grid paged by category. Items are grouped into a type tree, the
 * current node's items fill a vertically scrolling page, and two rows of world-space tabs move
 * between top-level groups and their subgroups. UpdateModel builds and sorts the tree, picks a
 * starting node and calls RefreshPage, which the tab and drag handlers also use to change node.
 * Changing top-level group swaps the visible page with a hidden copy and rotates the pair. Input
 * arrives through a world selector layer while enabled, and the selection is kept as an id in the
 * model and reported through onSelect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Nornerio.Bamboo.Common;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using Components;
using Components.Audio;
using Components.Prop;
using Components.WorldInput;

namespace Components.Prop.View
{
    /** 展示背包中的道具 **/
    public class Prop3DShowcaseView : ModelingViewInTime<Prop3DShowcaseView.Model> , IDragListener, IClickListener
    {
        private const string TAG = "#Prop3DShowcaseView#";
        
        /// <summary>
        /// Tree of prop items grouped by type. Each node's propItems holds every item below it. A
        /// node gets children only when it has enough items, and children split on the entry at
        /// their depth in each prop's types list.
        /// </summary>
        [Serializable]
        public class PropTreeNode
        {
            public PropTreeNode parent;
            public List<PropTreeNode> children;
            public PropType nodeInfo;
            public PropItem[] propItems;

            public string nodeName
            {
                get { return nodeInfo.typeName; }
            }

            /// <summary>
            /// Works on a sorted copy, so the caller's array keeps its order. Types are formatted
            /// before sorting so that items of equal type at each level sit next to each other and
            /// contiguous runs can become children. The root is PropType.All.
            /// </summary>
            public static PropTreeNode BuildByType(PropItem[] srcPropItems, int minCountToBuildChild)
            {
                var cloneProps = (PropItem[]) srcPropItems.Clone();
                Array.ForEach(cloneProps, (x) => { Property.FormatTypes(x.prop); });
                Array.Sort(cloneProps, (x, y) => { return Property.CompareTypes(x.prop, y.prop); });
                return BuildByType(null, PropType.All, cloneProps, 0, minCountToBuildChild);
            }

            private static PropTreeNode BuildByType(PropTreeNode parent, PropType nodeInfo, PropItem[] sortedPropItems,
                int typeIdx, int minCountToBuildChild)
            {
                var node = new PropTreeNode()
                {
                    parent = parent,
                    children = new List<PropTreeNode>(),
                    nodeInfo = nodeInfo,
                    propItems = sortedPropItems,
                };
                // The count check runs before Max(), so any node with fewer than
                // minCountToBuildChild items, empty ones included, stays a leaf. With the view's
                // threshold of colCount * minRowCount + 1 (10 for 3 columns), a group splits only
                // when it cannot fit on a three-row page.
                if (sortedPropItems.SafeLength() < minCountToBuildChild) return node;

                // Splitting stops once typeIdx passes the longest types list. Shorter lists read
                // as PropType.Empty at this level and group together under that type.
                var maxTypeCount = sortedPropItems.Select(p => p.prop.types.SafeLength()).Max();
                if (typeIdx >= maxTypeCount) return node;

                var left = 0;
                var leftType = sortedPropItems[left].prop.types.SafeGetWithDefault(typeIdx, PropType.Empty);
                // Scans runs of equal typeName; when the name changes, the finished run [left,
                // right) becomes a child. Example with types A, A, B: at right 2 the A run of two
                // items is added, then, because right is last, the single B run is added. With one
                // item the loop never runs and no children are made.
                for (var right = 1; right < sortedPropItems.Length; ++right)
                {
                    var rightType = sortedPropItems[right].prop.types.
                        SafeGetWithDefault(typeIdx, PropType.Empty);
                    if (rightType.typeName != leftType.typeName)
                    {
                        // Each child gets its own copied array, so later sorting of a parent's
                        // propItems leaves its children untouched.
                        var range = new PropItem[right - left];
                        Array.Copy(sortedPropItems, left, range, 0, range.Length);
                        node.children.Add(BuildByType(node, leftType, range, typeIdx + 1, minCountToBuildChild));
                        left = right;
                        leftType = rightType;
                    }
                    
                    // 在最后一种类型上停下
                    if (right == sortedPropItems.Length - 1)
                    {
                        var range = new PropItem[right - left + 1];
                        Array.Copy(sortedPropItems, left, range, 0, range.Length);
                        node.children.Add(BuildByType(node, rightType, range, typeIdx + 1, minCountToBuildChild));
                    }
                }

                return node;
            }

            // childNames[i]应该是node的第n层子节点的类型
            public static PropTreeNode GetChildNode(PropTreeNode root, string[] childNames, int idx = 0)
            {
                // Matches by name at each depth and returns null when the final name is missing. A
                // one-name path from a main tab yields a root child; a two-name path from a sub
                // tab yields a grandchild.
                var child = root.children.Find(node => node.nodeName == childNames[idx]);
                if (idx == childNames.Length - 1) return child;
                return GetChildNode(child, childNames, idx + 1);
            }

            /// <summary>
            /// Depth-first search returning the leaf whose items contain the id, trying children in
            /// order. Inner nodes are never returned themselves, and a node without items gives
            /// null.
            /// </summary>
            public PropTreeNode GetNodeByPropId(string propOrSeedId)
            {
                if (propItems.Length == 0) return null;
                if (children.Count > 0)
                {
                    foreach (var child in children)
                    {
                        var result = child.GetNodeByPropId(propOrSeedId);
                        if (result != null) return result;
                    }
                }
                else
                {
                    var idx = Array.FindIndex(propItems, p => p.prop.PropOrSeedId() == propOrSeedId);
                    if (idx >= 0) return this;
                }
                return null;
            }

            /// <summary>
            /// Children are sorted first, then reordered by PropType.Compare on their node types.
            /// Every node's items are then ordered by the sorter.
            /// </summary>
            public static void Sort(PropTreeNode root, Comparison<Property> sorter)
            {
                foreach (var child in root.children) Sort(child, sorter);
                root.children.Sort(Compare);
                Array.Sort(root.propItems, (x, y) => { return sorter(x.prop, y.prop); });
            }

            public static int Compare(PropTreeNode a, PropTreeNode b)
            {
                return PropType.Compare(a.nodeInfo, b.nodeInfo);
            }

            public override string ToString()
            {
                return string.Format("[PropTreeNode,{0},{1},{2}]", nodeName, children.Count, 
                    propItems.SafeLength());
            }
        }

        public struct Model
        {
            public bool isShow;
            public PropItem[] propItems;
            public string selectedId;
            public Action<Property> onSelect;
            public Comparison<Property> sorter;

            /// <summary>
            /// Uses Property.Compare as the default sorter.
            /// </summary>
            public Model(PropItem[] propItems, Action<Property> onSelect, string selectedPropId = null)
            {
                this = new Model();
                this.propItems = propItems;
                this.onSelect = onSelect;
                this.selectedId = selectedPropId;
                this.sorter = Property.Compare;
                this.isShow = true;
            }
            /// <summary>
            /// Seeds are shown as items with a count of 1. onSelect and the sorter cast each
            /// Property back to PropertySeed, so every shown prop is expected to be a seed.
            /// </summary>
            public Model(PropertySeed[] seeds, Action<PropertySeed> onSelect, string selectedPropSeedId = null)
            {
                this = new Model();
                propItems = seeds.Select(x => new PropItem(x, 1)).ToArray();
                this.onSelect = prop => onSelect(prop as PropertySeed);
                this.selectedId = selectedPropSeedId;
                this.sorter = (a, b) => PropertySeed.Compare(a as PropertySeed, b as PropertySeed);
                this.isShow = true;
            }
        }
        
        
        public PropAndRewardObjectConfig config;
        public Prop3DShowcasePage showcasePage;
        [Header("布局参数")]
        public Vector3 itemOffset;

        /// <summary>
        /// Duration, in seconds, of the page rotation in MovePages.
        /// </summary>
        public float movePageTime = 0.3f;
        /// <summary>
        /// Multiplied by the pre-drag pixel distance to give the horizontal travel that switches
        /// group.
        /// </summary>
        public float horizonThreshold = 7f;

        public PropTypeTab[] mainTabs;  // 第一层tab
        public PropTypeTab[] subTabs;  // 第二层tab
        public AudioClip mainTabAudio;
        public AudioClip subTabAudio;
        public GameObject selectSubTabFx;
        public Color selectSubTabColor;
        public int selectSubTabFont;
        public Color unselectSubTabColor;
        public int unselectSubTabFont;

        private Model model;
        private PropTreeNode propRoot;
        private PropTreeNode propNodeNow;
        /// <summary>
        /// Index of the centre main tab. The current group is shown there, with its neighbours
        /// spread to either side.
        /// </summary>
        private int highlightTabIdx;

        public Vector3 selectOffset;
        public Material[] selectItemMats;
        public Material[] unselectItemMats;
        public AudioClip selectAudio;

        /// <summary>
        /// SelectPropItemView does nothing while this is false.
        /// </summary>
        private bool showSelectEffect = false;
        /// <summary>
        /// Hidden copy of the page. It trades roles with showcasePage on each group change.
        /// </summary>
        private Prop3DShowcasePage shadowPage;
        private DragStatus dragStatus;
        /// <summary>
        /// None means vertical scrolling, Doing means a horizontal swipe may still switch group,
        /// and Done means it already did during this drag.
        /// </summary>
        private DoStatus horizonMode;  // 参考PageView的结构体

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            this.model = model;
            gameObject.SetActive(model.isShow);
            if (!model.isShow) return;
            // The split threshold is one more than a full three-row page.
            propRoot = PropTreeNode.BuildByType(model.propItems, colCount * minRowCount + 1);
            PropTreeNode.Sort(propRoot, model.sorter);
            PropTreeNode initNode = null;
            if (model.selectedId != null)
            {
                initNode = propRoot.GetNodeByPropId(model.selectedId);
            }
            if (initNode == null)
            {
                // Without a match, starts at the first subgroup of the first group, stopping
                // higher if the tree is shallower.
                initNode = propRoot.children.Count > 0 ? propRoot.children[0] : propRoot;
                initNode = initNode.children.Count > 0 ? initNode.children[0] : initNode;
            }
            RefreshPage(initNode);
        }

        private void Awake()
        {
            // The shadow page is cloned from showcasePage before anything else changes it.
            InitShadowPage();
            InitTabs();
        }

        /// <summary>
        /// Makes node current, sizes the grid, drops the highlight and refills every slot through
        /// UpdatePropItem. The page offset is then re-clamped and snapped from its current
        /// position, and both tab rows are redrawn.
        /// </summary>
        private void RefreshPage(PropTreeNode node)
        {
            propNodeNow = node;
            rowCount = CalRowCount(propNodeNow.propItems.Length);
            SelectPropItemView(null);
            // Slot count is rowCount * colCount, so slots past the item count render empty.
            showcasePage.UpdatePropItems(UpdatePropItem, rowCount * colCount);
            showcasePage.SetYOffset(GetValidOffset(0, false), false);
            RefreshMainTabs();
            RefreshSubTabs();
        }

        private void InitTabs()
        {
            TypeUtility.ForEach(mainTabs, t => t.gameObject.SetActive(false));
            TypeUtility.ForEach(subTabs, t => t.gameObject.SetActive(false));
            
            // Centre of the row, for example 2 for five tabs.
            highlightTabIdx = mainTabs.Length / 2;
            mainTabs[highlightTabIdx].gameObject.SetActive(true);
            mainTabs[highlightTabIdx].textMesh.text = PropType.All.typeName;
            selectSubTabFx.SetActive(false);
        }

        private void RefreshMainTabs()
        {
            // At the root only the centre tab shows, labelled All with a null Type, which
            // OnSelectTypeTab ignores.
            if (propNodeNow == propRoot)
            {
                for (var i = 0; i < mainTabs.Length; ++i)
                {
                    mainTabs[i].gameObject.SetActive(i == highlightTabIdx);
                    mainTabs[i].Type = null;
                    mainTabs[i].textMesh.text = PropType.All.typeName;
                }
                return;
            }

            // The group is the current node or, one level deeper, its parent. Example with 5 tabs
            // (centre 2) and group index 0: tabs 0 and 1 map to -2 and -1 and are hidden, tab 2
            // shows group 0, and tabs 3 and 4 show groups 1 and 2 if they exist.
            var mainNode = propNodeNow.parent == propRoot ? propNodeNow : propNodeNow.parent;
            var mainIdx = propRoot.children.FindIndex(node => node == mainNode);
            for (var i = 0; i < mainTabs.Length; ++i)
            {
                var treeIdx = mainIdx + i - highlightTabIdx;
                if (treeIdx < 0 || treeIdx >= propRoot.children.Count)
                {
                    mainTabs[i].gameObject.SetActive(false);
                    continue;
                }
                mainTabs[i].gameObject.SetActive(true);
                var tabName = propRoot.children[treeIdx].nodeName;
                mainTabs[i].Type = new[] {tabName};
                mainTabs[i].textMesh.text = tabName;
            }
        }

        private void RefreshSubTabs()
        {
            // Sub tabs appear only when the current node is a subgroup, listing its siblings.
            // Siblings beyond subTabs.Length get no tab, and the current one gets the marker and
            // the selected styling.
            var showAll = propNodeNow == propRoot || propNodeNow.parent == propRoot;
            if (showAll) selectSubTabFx.SetActive(false);
            for (var i = 0; i < subTabs.Length; ++i)
            {
                if (showAll || i >= propNodeNow.parent.children.Count)
                {
                    subTabs[i].gameObject.SetActive(false);
                    continue;
                }
                subTabs[i].gameObject.SetActive(true);
                var tabName = propNodeNow.parent.children[i].nodeName;
                // Two-name path that GetChildNode resolves back to this subgroup.
                subTabs[i].Type = new[] {propNodeNow.parent.nodeName, tabName};
                var textMesh = subTabs[i].textMesh;
                textMesh.text = tabName;
                if (propNodeNow.parent.children[i] == propNodeNow)
                {
                    selectSubTabFx.transform.position = subTabs[i].transform.position;
                    selectSubTabFx.SetActive(true);
                    textMesh.color = selectSubTabColor;
                    textMesh.fontSize = selectSubTabFont;
                }
                else
                {
                    textMesh.color = unselectSubTabColor;
                    textMesh.fontSize = unselectSubTabFont;
                }
            }
        }

        /// <summary>
        /// Called by the page for each slot index. The slot's previous 3D prop is destroyed before
        /// reuse, and slots past the item list show a blank name and quantity 0.
        /// </summary>
        private void UpdatePropItem(Prop3DShowcaseItem item, int idx)
        {
            item.transform.localPosition = CalPos(idx);
            if (item.prop != null) Destroy(item.prop.gameObject);
            var propItem = propNodeNow.propItems.SafeGetWithDefault(idx, null);
            if (propItem == null)
            {
                item.vName.Show(string.Empty);
                item.ShowPropQuantity(0);
                return;
            }
            
            item.prop = config.CreateProp(propItem.prop, item.propRoot);
            item.vName.Show(propItem.prop.name);
            item.ShowPropQuantity(propItem.count);
            // An item matching selectedId is highlighted without calling onSelect, so refilling a
            // page never reports a selection.
            if (model.selectedId != null && propItem.prop.PropOrSeedId() == model.selectedId)
            {
                SelectPropItemView(item);
                UpdateSelectedProp(item.prop.prop, false);
            }
        }

        private void SelectPropItemView(Prop3DShowcaseItem item)
        {
            if (!showSelectEffect) return;
            if (item != null)
            {
                showcasePage.SelectPropItem(item, selectOffset, selectItemMats);
            }
            else
            {
                showcasePage.CancelSelectPropItem(selectOffset, unselectItemMats);
            }
        }

        /// <summary>
        /// Stores the selection as an id, with null clearing it. onSelect fires only when
        /// callOnSlect is true and a callback is set.
        /// </summary>
        private void UpdateSelectedProp(Property prop, bool callOnSlect = true)
        {
            model.selectedId = prop == null ? null : prop.PropOrSeedId();
            if (callOnSlect && model.onSelect != null) model.onSelect(prop);
        }

        private void InitShadowPage()
        {
            shadowPage = Instantiate(showcasePage, showcasePage.transform.parent, false);
            shadowPage.gameObject.SetActive(false);
        }

        private void SwitchShadowPage()
        {
            // After the swap, the old visible page is the shadow to rotate out, and RefreshPage
            // fills the page that rotates in.
            var temp = shadowPage;
            shadowPage = showcasePage;
            showcasePage = temp;
        }

        private void MovePages(bool toLeft, Action onDone)
        {
            // Example: 3 columns with itemOffset.x 2 give halfX 3, origin (3, 3) and radius
            // sqrt(18), about 4.24.
            var halfX = colCount * itemOffset.x / 2;
            var origin = new Vector2(halfX, halfX);
            var radius = Mathf.Sqrt(2f * halfX * halfX);
            var targetDeg = toLeft ? 90 : -90;
            
            showcasePage.gameObject.SetActive(true);
            shadowPage.SetYRot(origin, radius, 0);
            showcasePage.SetYRot(origin, radius, -targetDeg);
            // The outgoing page turns 0 to targetDeg while the incoming one turns -targetDeg to 0,
            // keeping them 90 degrees apart. onKill snaps both to their final angles, hides the
            // shadow and runs onDone; DOTween fires it when the tween completes under default
            // auto-kill, or if the tween is killed early.
            DOTween.To(a =>
            {
                shadowPage.SetYRot(origin, radius, a);
                showcasePage.SetYRot(origin, radius, a - targetDeg);
            }, 0, targetDeg, movePageTime).onKill = () =>
            {
                shadowPage.SetYRot(origin, radius, targetDeg);
                showcasePage.SetYRot(origin, radius, 0);
                shadowPage.gameObject.SetActive(false);
                if (onDone != null) onDone();
            };
        }

        private void OnEnable()
        {
            // Clicks and drags reach this view through the "3DUI" layer only while it is enabled.
            App.worldSelector.RegisterLayer("3DUI", this);
        }

        private void OnDisable()
        {
            App.worldSelector.UnregisterLayer("3DUI", this);
        }

        /// <summary>
        /// Returns true, consuming the click, when the hit lands on a grid item or a tab. Hits over
        /// UI, misses and other objects return false.
        /// </summary>
        bool IClickListener.OnClick(bool hitted, RaycastHit hit, bool isOverUI)
        {
            if (isOverUI) return false;
            if (!hitted) return false;
            var hitTransform = hit.collider.transform;
            var item = hitTransform.GetComponentInParent<Prop3DShowcaseItem>();
            if (item != null)
            {
                OnSelectPropItem(item);
                return true;
            }
            var tab = hitTransform.GetComponentInParent<PropTypeTab>();
            if (tab != null)
            {
                OnSelectTypeTab(tab);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empty slots ignore clicks. The sound plays even for the item already selected, but only
        /// a new choice moves the highlight and calls onSelect.
        /// </summary>
        private void OnSelectPropItem(Prop3DShowcaseItem item)
        {
            if (item.prop == null) return;
            App.audioPlayer.PlayOneShot(selectAudio, AudioSourceType.MUSIC_AUDIO_SOURCE);
            if (showcasePage.selectedItem == item) return;
            SelectPropItemView(null);
            SelectPropItemView(item);
            UpdateSelectedProp(item.prop.prop);
        }

        /// <summary>
        /// Resolves the tab's path, falling back to the first group, then descends one level so a
        /// group tab lands on its first subgroup. The equality check runs before that descent, so
        /// pressing the current group's tab from inside a subgroup resets to the first subgroup.
        /// </summary>
        private void OnSelectTypeTab(PropTypeTab tab)
        {
            if (tab.Type == null) return;
            var newNode = PropTreeNode.GetChildNode(propRoot, tab.Type);
            if (newNode == propNodeNow) return;
            if (newNode == null)
            {
                newNode = propRoot.children.Count > 0 ? propRoot.children[0] : propRoot;
            }
            newNode = newNode.children.Count > 0 ? newNode.children[0] : newNode;
            var newSelectedProp = newNode.propItems.Length > 0 ? newNode.propItems[0] : null;
            var tabIdx = Array.FindIndex(mainTabs, t => t == tab);
            // For main tabs, the selection is cleared quietly before RefreshPage so no slot
            // matches during the refill. After the rotation, the new node's first item is found on
            // the new page and selected without onSelect. A tab left of centre rotates with toLeft
            // true.
            if (tabIdx >= 0)
            {
                SelectPropItemView(null);
                UpdateSelectedProp(null, false);
                SwitchShadowPage();
                RefreshPage(newNode);
                MovePages(tabIdx < highlightTabIdx, () =>
                {
                    var item = showcasePage.FindById(newSelectedProp.prop.PropOrSeedId());
                    SelectPropItemView(item);
                    UpdateSelectedProp(item.prop.prop, false);
                });
                App.audioPlayer.PlayOneShot(mainTabAudio);
                GAImportProp.ChangeType(0, tab.textMesh.text);
                return;
            }
            // For sub tabs, the first item's id is stored before RefreshPage so UpdatePropItem
            // highlights it during the refill; there is no rotation.
            UpdateSelectedProp(newSelectedProp.prop, false);
            RefreshPage(newNode);
            App.audioPlayer.PlayOneShot(subTabAudio, AudioSourceType.MUSIC_AUDIO_SOURCE);
            GAImportProp.ChangeType(1, tab.textMesh.text);
        }

        #region 拖拽列表相关

        bool IDragListener.IsDragging
        {
            // Counts the pre-drag phase as dragging too.
            get { return dragStatus.IsDragging || dragStatus.IsPreDragging; }
        }

        int IDragListener.LayerMaskOnDragging
        {
            get { return 0; }
        }

        /// <summary>
        /// Drags start only on a grid item. A press elsewhere clears the state and declines.
        /// </summary>
        bool IDragListener.StartDrag(Vector3 mousePos, Camera camera, RaycastHit hit, bool isOverUI)
        {
            if (isOverUI) return false;
            var item = hit.collider.transform.GetComponentInParent<Prop3DShowcaseItem>();
            if (item == null)
            {
                dragStatus.Clear();
                return false;
            }
            dragStatus = new DragStatus(item, mousePos, camera, DragStatus.CalPreDragPixelSqr(5));
            return true;
        }

        void IDragListener.DoDragging(Vector3 mousePos, RaycastHit hit, bool isOverUI)
        {
            var abs = (mousePos - dragStatus.startMousePos).Abs();
            if (dragStatus.CanStartDrag(mousePos))
            {
                dragStatus.StartDrag();
                // The direction is fixed when the drag starts: horizontal if |dx| > |dy|.
                horizonMode = abs.x > abs.y ? DoStatus.Doing : DoStatus.None;
            }
            else if (!dragStatus.IsDragging) return;

            // 横向拖拽优先纵向切页
            if (horizonMode != DoStatus.None)
            {
                // A clearly vertical move, |dx| * 2 < |dy|, drops horizontal mode for the rest of
                // the drag and falls through to scrolling; for example dx 30 and dy 70 give 60 <
                // 70. Otherwise the drag does not scroll.
                if (abs.x * 2 < abs.y) horizonMode = DoStatus.None;
                else
                {
                    // Past horizonThreshold times the pre-drag distance, moving the pointer right
                    // picks the tab left of centre, and moving it left picks the tab to the right.
                    // A hidden neighbour means there is no group there, so scrolling resumes
                    // instead. Done blocks a second switch in the same drag.
                    if (horizonMode == DoStatus.Doing && 
                        abs.x > DragStatus.CalPreDragPixel(5) * horizonThreshold)
                    {
                        var toLeft = mousePos.x > dragStatus.startMousePos.x;
                        var tab = mainTabs[highlightTabIdx + (toLeft ? -1 : 1)];
                        if (tab.gameObject.activeSelf)
                        {
                            horizonMode = DoStatus.Done;
                            OnSelectTypeTab(tab);
                            GAImportProp.DragToChangeType(toLeft);
                        }
                        else
                        {
                            horizonMode = DoStatus.None;
                        }
                    }
                    return;
                }
            }
            
            // Vertical offset since the press, clamped with half-row slack.
            var dif = dragStatus.CalWorldOffset(mousePos).y;
            showcasePage.SetYOffset(GetValidOffset(dif, true), true);
        }

        bool IDragListener.StopDrag(Vector3 mousePos)
        {
            // A press that never left pre-drag returns false. A real drag snaps the page to a row
            // position within bounds.
            horizonMode = DoStatus.None;
            if (!dragStatus.IsDragging)
            {
                dragStatus.Clear();
                return false;
            }
            var dif = dragStatus.CalWorldOffset(mousePos).y;
            showcasePage.SetYOffset(GetValidOffset(dif, false), false);
            dragStatus.Clear();
            return true;
        }

        /// <summary>
        /// Adds realOffset to the page's localY and clamps it to a range in rows, from 0 to
        /// rowCount - minRowCount. The range widens by half a row each side while dragging, then is
        /// scaled by -itemOffset.y. At rest, an in-range value snaps to a multiple of itemOffset.y.
        /// Example with rowCount 5 and itemOffset.y -1.5: the range is 0 to 3, or -0.75 to 3.75
        /// while dragging, and 2.0 at rest snaps to round(-1.33) * -1.5 = 1.5.
        /// </summary>
        private float GetValidOffset(float realOffset, bool dragging)
        {
            var localY = showcasePage.localY + realOffset; // 预期上滑距离 
            var minOffset = 0f; // 下边界
            var maxOffset = rowCount > minRowCount ? rowCount - minRowCount : 0f; // 上边界
            if (dragging)
            {
                minOffset -= 0.5f;
                maxOffset += 0.5f;
            }
            minOffset *= -itemOffset.y;
            maxOffset *= -itemOffset.y;

            if (localY < minOffset)
            {
                localY = minOffset;
            }
            else if (localY > maxOffset)
            {
                localY = maxOffset;
            }
            else if (!dragging)
            {
                localY = Mathf.Round(localY / itemOffset.y) * itemOffset.y;
            }
            
            return localY;
        }
        
        #endregion
        
        #region 布局相关
        
        /// <summary>
        /// Also sets the tree's split threshold and the rotation radius.
        /// </summary>
        public int colCount = 3;
        private const int minRowCount = 3;

        private int rowCount;

        private Vector3 CalPos(int idx)
        {
            // Column idx % colCount and row idx / colCount, with 1 for z, go through
            // itemOffset.Mul; for example idx 7 with 3 columns is column 1, row 2.
            return itemOffset.Mul(new Vector3((idx % colCount), (idx / colCount), 1f));
        }

        // 根据个数计算行数，至少是3行
        private int CalRowCount(int propCount)
        {
            if (propCount <= minRowCount * colCount) return minRowCount;
            // Ceiling division: 10 items give 9 / 3 + 1 = 4 rows, 12 give 4, and 13 give 5.
            return (propCount - 1) / colCount + 1;
        }
        
        #endregion
    }
}
