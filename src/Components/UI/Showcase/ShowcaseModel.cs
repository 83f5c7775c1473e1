using System;

namespace Components.UI.Showcase
{
    /// <summary>
    /// What a showcase view shows: whether it is open, its title, the page tree of items and the
    /// page chosen in it, and the callbacks of its items, tabs and buttons. A null title keeps
    /// the one shown; a null selected page means the root.
    /// </summary>
    public class ShowcaseModel<T>
    {
        public bool Show;
        public bool ForcePlayOpenAnimation;
        public string CustomTitle;
        public ShowcasePage<T> RootItemPage;
        public ShowcasePage<T> SelectedPage;
        public Action<T> OnClickItem;
        public Action<ShowcasePage<T>> OnSwitchPage;
        public Action OnClickCloseView;
        /// <summary>
        /// Null hides the restore-purchase button.
        /// </summary>
        public Action OnClickRestorePurchase;
    }
}
