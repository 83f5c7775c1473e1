/*
 * Builds a tree of named pages from items. Each item's path of page names, taken from getPages,
 * places it in every page along that path, root included. Build creates the root and adds items
 * one at a time. SortPage then orders children recursively, and MakeFreeItemsAsOtherPage adds,
 * under each inner page, a page collecting items that none of its children hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Utility;

namespace Components.UI.Showcase
{
    // 展示页面的数据结构侧重于对数据内容进行层级化的分类和整理
    public class ShowcasePage<T>
    {
        // 每一页独特的名字
        public string PageName;

        // 父页面
        public ShowcasePage<T> Parent;

        // 子页面
        public List<ShowcasePage<T>> Children;

        // 展示内容列表
        public List<T> Items;

        // 通过构建函数创造一个页面
        private ShowcasePage(string pageName, ShowcasePage<T> parent)
        {
            PageName = pageName;
            Parent = parent;
            Children = new List<ShowcasePage<T>>();
            Items = new List<T>();
        }

        // 通过给定的待展示的物品生成层级化的展示结构
        public static ShowcasePage<T> Build(string rootPageName, IEnumerable<T> items, Func<T, string[]> getPages)
        {
            var rootPage = new ShowcasePage<T>(rootPageName, null);
            foreach (var item in items)
            {
                var pages = getPages(item);
                rootPage.Add(item, pages, 0);
            }

            return rootPage;
        }

        // 往页面的物品列表中添加物品
        private void Add(T item, IReadOnlyList<string> pageNames, int pageIndex)
        {
            // Walks down in a loop instead of recursing. For example, an item with pages ["A","B"]
            // lands in root, in A and in A/B.
            var self = this; // 先拷贝当前对象的引用
            while (true)
            {
                // 当前页面及所有的父页面都应该将物品纳入对应的物品列表
                self.Items.Add(item);

                // 若当前物品位于最后一级页面中，或者按给定的pageNames无法确定页面，则不再往下递归
                if (pageIndex >= pageNames.Count)
                    break;

                // 查找下一级的页面
                var pageName = pageNames[pageIndex];
                // Matches by name among direct children only, so the same name under different
                // parents makes separate pages.
                var subPage = self.Children.Find(p => p.PageName == pageName);

                // 若下一级页面不存在则创建对应的页面
                if (subPage == null)
                {
                    subPage = new ShowcasePage<T>(pageName, self);
                    self.Children.Add(subPage);
                }

                // 递归地往下一级页面中添加物品
                self = subPage;
                ++pageIndex;
            }
        }

        // 通过排序函数对整个展示结构排序
        public void SortPage(Comparison<ShowcasePage<T>> pageSorter)
        {
            if (Children.Count == 0) return;

            // 对当前页面的所有子页面做排序
            Children.Sort(pageSorter);

            // 递归地对所有子节点执行相同的操作
            foreach (var c in Children)
            {
                c.SortPage(pageSorter);
            }
        }

        // 检查叶子节点的物品数量是否和父页面一致，若不一致则把父页面的独有物品放入名为`otherPageName`的页面中
        public void MakeFreeItemsAsOtherPage(string otherPageName)
        {
            // 叶子节点就不用检查了
            if (Children.Count == 0) return;

            // 对所有子节点递归地执行该操作
            foreach (var child in Children)
            {
                // Children are processed first, so their own extra pages exist before this page
                // compares counts. Those pages hold items already in the child, so the child's
                // count is unchanged.
                child.MakeFreeItemsAsOtherPage(otherPageName);
            }

            // 对当前页面的物品数量和所有子页面的物品数量求和，若物品数量大于该和则说明当前页面存在非子页面的物品
            var itemCount = Items.Count;
            // For example, if this page holds 5 items and its children hold 2 and 2, then 5 > 4,
            // so the one leftover item gets its own page.
            if (itemCount > Children.Select(c => c.Items.Count).Sum())
            {
                // 新建一个页面，将其他所有子页面中没有的物品都放进这个页面中
                var otherPage = new ShowcasePage<T>(otherPageName, this);
                // Except uses default equality and yields distinct results, so an item that
                // appears twice in Items is added once.
                foreach (var item in Items.Except(Children.SelectMany(c => c.Items)))
                {
                    otherPage.Items.Add(item);
                }

                // Appended after the existing children, so a later SortPage call would move it.
                Children.Add(otherPage);
            }
        }
    }
}
