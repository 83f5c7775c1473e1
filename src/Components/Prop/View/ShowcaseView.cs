/*
 * Renders a two-level paged showcase: a main tab row, an optional sub tab row, and a scrollable
 * strip of item views that is rebuilt from scratch on each update. UpdateView resets scrolling and
 * plays the open or close animation when visibility changes, and it returns early when the model
 * is hidden. Otherwise it sets the title and the close and restore-purchase callbacks, derives the
 * main, sub and detail pages from how deep the selected page sits, instantiates one item view per
 * detail item through the caller's callback, and shows the tab groups. Tab clicks go to the
 * model's OnSwitchPage, and the caller can answer by calling UpdateView with a new selected page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components.UI.Showcase;
using Prop.SeedShowcase;
using UnityEngine;
using UnityEngine.UI;
using UI.Extensions;

namespace Components.Prop.View
{
    /// <summary>
    /// 展示界面与行为
    /// </summary>
    public class ShowcaseView : MonoBehaviour
    {
        // 主分页选中器，交互也在这里
        [SerializeField] private TabGroupView mainTabGroupView; 
        // 子分页选中器
        [SerializeField] private TabGroupView subTabGroupView; 
        // 单项展示界面
        // 通过提供多个单项展示界面的布局方式来实现多层页签的展示与切换
        [SerializeField] private ShowcaseSingleView showcaseView;
        // 需要展示的单项的Parent
        [SerializeField] private Transform showcaseViewParent;
        // 背景，需要动态调整大小
        [SerializeField] private RectTransform bgRectTransform;
        // 可滚动遮罩
        [SerializeField] private ShowcaseScrollRectMask showcaseScrollRectMask;
        // 可滚动子视图
        [SerializeField] private ShowcaseScrollSnap showcaseScrollSnap;
        // 标题
        [SerializeField] private Text textTitle;
        // 动画
        [SerializeField] private Animator animator;

        [SerializeField] private Button restorePurchaseBtn;
        /// <summary>
        /// The animator trigger hashes are computed once and reused for every open and close.
        /// </summary>
        private static readonly int Open = Animator.StringToHash("open");
        private static readonly int Close = Animator.StringToHash("close");

        // 展示子视图列表
        private List<ShowcaseSingleView> _showcaseViews = new List<ShowcaseSingleView>();
        /// <summary>
        /// Kept from the last visible model so that CloseView can invoke it; it stays null until
        /// the first visible update.
        /// </summary>
        private Action OnClickCloseView;

        public Task UpdateView<T>(ShowcaseModel<T> model, Func<ShowcaseSingleView, T, Task> updateSingleView) where T : class
        {
            // 滚动视图默认到最左
            showcaseScrollSnap.Reset();
            
            // ForcePlayOpenAnimation replays the trigger even when visibility is unchanged; when
            // model.Show is false, the close trigger is set instead.
            if (gameObject.activeSelf != model.Show || model.ForcePlayOpenAnimation)
            {
                gameObject.SetActive(model.Show);
                SetViewVisibleAnimation(model.Show);
            }
            // A hidden showcase keeps its old items, title and callbacks.
            if (!model.Show) return Task.CompletedTask;
               
            // A null CustomTitle keeps whatever title is already displayed.
            textTitle.text = model.CustomTitle ?? textTitle.text;
            OnClickCloseView = model.OnClickCloseView;

            // Removing old listeners stops handlers bound to earlier models from firing as well.
            restorePurchaseBtn.onClick.RemoveAllListeners();
            restorePurchaseBtn.onClick.AddListener(() =>  model.OnClickRestorePurchase());
            // The button is hidden when there is no restore callback, so the listener only runs
            // when one exists.
            restorePurchaseBtn.gameObject.SetActive(model.OnClickRestorePurchase != null);
            #region 计算需要展示的子视图

            ShowcasePage<T> rootItemPage = model.RootItemPage;
            // With no explicit selection, the root is treated as the selected page.
            ShowcasePage<T> selectedPage = model.SelectedPage ?? rootItemPage;
            ShowcasePage<T> mainPage;
            ShowcasePage<T> subPage;
            ShowcasePage<T> detailPage;
            // Example tree: root has main A (subs A1, A2) and main B. Selecting the root gives
            // main A, sub A1 and detail A1. A root with no children is itself the only page and
            // holds the items.
            if (selectedPage.Parent == null)
            {
                if (selectedPage.Children.Count == 0)
                {
                    mainPage = rootItemPage;
                    subPage = null;
                    detailPage = rootItemPage;
                }
                else
                {
                    mainPage = rootItemPage.Children[0];
                    subPage = mainPage.Children.Count > 0 ? mainPage.Children[0] : null;
                    detailPage = subPage ?? mainPage;
                }
            }
            else if (selectedPage.Parent == rootItemPage)
            {
                // Selecting B gives main B with no sub, so the detail falls back to B itself;
                // selecting A opens its first sub, A1.
                mainPage = selectedPage;
                subPage = mainPage.Children.Count > 0 ? mainPage.Children[0] : null;
                detailPage = subPage ?? mainPage;
            }
            else if (selectedPage.Parent.Parent == rootItemPage)
            {
                // Selecting A2 keeps its parent A as the main page, and A2 is both the sub and the
                // detail page.
                mainPage = selectedPage.Parent;
                subPage = selectedPage;
                detailPage = selectedPage;
            }
            else
            {
                // Pages nested more than two levels below the root are rejected with an exception.
                throw new Exception("不支持两层以上的节点");
            }
            
            #endregion
            // 根据展示主分页、子分页以及详情页：
            // 1. 通过主页、子页导航分别展示主页、子页
            // 2. 通过展示详情页来展示多排Items，通常为各个子页的Items拼起来；
            //    支持外部直接选中展示详情页，
            //    但点击主页和子页导航的时候会导致详情页改变
            this.UpdateShowcasesViews(detailPage.Items, updateSingleView);

            // When mainPage has no parent (a root with no children), the main tab row shows just
            // that single page.
            mainTabGroupView.ShowGroup(
                mainPage.Parent?.Children 
                ?? new List<ShowcasePage<T>>{mainPage},
                mainPage, 
                model.OnSwitchPage, 
                page => page.PageName);
            if (subPage != null)
            {
                subTabGroupView.gameObject.SetActive(true);
                subTabGroupView.ShowGroup(
                    subPage.Parent.Children,
                    subPage,
                    model.OnSwitchPage,
                    page => page.PageName);
            }
            else
            {
                // The sub tab row is hidden whenever the main page has no sub pages.
                subTabGroupView.gameObject.SetActive(false);
            }

            // The layout is rebuilt before the scroll mask reads the new views, so it sees their
            // final sizes.
            RefreshLayout();
            showcaseScrollRectMask.UpdateChildrenInfo(_showcaseViews);
            return Task.CompletedTask;
        }

        #region 关闭界面按钮点击事件处理
        public void CloseView()
        {
            OnClickCloseView?.Invoke();
        }
        #endregion
        
        #region 展示对应的视图，并运行动画过渡
        // 动画相关的处理薄薄一层：
        // 将条件交由animator完成，代码中控制的只是trigger
        private void SetViewVisibleAnimation(bool visible)
        {
            animator.SetTrigger(visible ? Open : Close);
        }
        #endregion
        
        /// <summary>
        /// 如果变大式内部元素布局有变化时候，将需要将布局重新更新一下
        /// 这是由于unity在监听布局尺寸变化的时候没有去设置强制更新命令
        /// 因此需要在最后强制刷新一下布局
        /// </summary>
        private void RefreshLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(bgRectTransform);
        }
        
        #region 展示视图管理
        // 展示当前的所有Items
        private void UpdateShowcasesViews<T>(
            IEnumerable<T> items, Func<ShowcaseSingleView, T, Task> updateSingleView)
        {
            if(items == null) return;
            // 清空原来的展示
            ClearViews(_showcaseViews);
            // 重新实例化并更新数据
            foreach (var item in items)
            {
                var view = Instantiate(showcaseView, showcaseViewParent);
                _showcaseViews.Add(view);
                // The callback's task is not awaited, so item setup runs in order and UpdateView
                // still returns a completed task.
                updateSingleView(view, item);
            }
        }

        private void ClearViews<T>(List<T> view) where T: Behaviour
        {
            foreach (var v in view)
            {
                // Deactivating first hides the view right away, since Destroy only takes effect at
                // the end of the frame; null entries that are already destroyed are skipped.
                if(v != null) { v.gameObject.SetActive(false); Destroy(v.gameObject); }
            }
            // The list is emptied so that only the newly created batch is tracked.
            view.Clear();
        }

        #endregion
    }
    
}
