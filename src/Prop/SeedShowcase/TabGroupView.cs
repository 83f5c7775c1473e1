/*
 * Rebuilds a row of tab toggles from a list and hands their sizes to a ScrollSnap that pages by
 * tabGroupCount. The snap reports its moves back: before a page move every tab is switched off and
 * locked. After the move, the first tab of the new page is switched on, which runs its click
 * handler, and all tabs are unlocked.
 */
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;

namespace Prop.SeedShowcase
{
    public class TabGroupView : MonoBehaviour
    {
        [SerializeField]
        private TabView tabViewPrefab;
        [SerializeField]
        private Transform tabViewParent;
        [SerializeField, Header("面板可显示标签数")]
        private int tabGroupCount;
        private List<TabView> _tabViews = new List<TabView>();
        public ScrollSnap tabScrollSnap;

        public TabView CreateTabView(string tabName, System.Action onToggle, bool isToggleOn)
        {
            var item = Instantiate(tabViewPrefab, tabViewParent);
            item.UpdateView(tabName, onToggle, isToggleOn);
            return item;
        }

        public void ShowGroup<T>(IReadOnlyList<T> tabs, T frontTab, System.Action<T> onClickTab, System.Func<T, string> tabName)
        {
            _tabViews.ForEach(v => Destroy(v.gameObject));
            _tabViews.Clear();
            // Stays 0 when frontTab is absent; with duplicates, the last equal entry wins.
            int frontTabIndex = 0;
            for (int i = 0; i < tabs.Count; i++)
            {
                if (tabs[i].Equals(frontTab))
                {
                    frontTabIndex = i;
                }
            }
            Rect[] rects = new Rect[tabs.Count];
            for (int i = 0; i < tabs.Count; i++)
            {
                var tab = tabs[i];
                // Copying tabs[i] into tab gives each closure its own item.
                var item = CreateTabView(tabName(tab), () => onClickTab(tab), i == frontTabIndex);
                _tabViews.Add(item);
                rects[i] = item.GetComponent<RectTransform>().rect;
            }
            tabScrollSnap.UpdateScrollRectInfo(rects, tabGroupCount, frontTabIndex, BeforeMove, UpdateFocusElementIndex);
        }

        private void UpdateFocusElementIndex(int i)
        {
            // i is the first index of the new page, so it must fall within _tabViews.
            _tabViews[i].SetToggle(true, true);
            _tabViews.ForEach(t => t.SetToggleInteractable(true));
        }

        private void BeforeMove()
        {
            _tabViews.ForEach(t =>
            {
                t.SetToggle(false, true);
                t.SetToggleInteractable(false);
            });
        }

        public void ShowGroup(IReadOnlyList<string> tabNames, string frontTabName, System.Action<string> onClickTab)
        {
            ShowGroup(tabNames, frontTabName, onClickTab, s => s);
        }
    }
}
