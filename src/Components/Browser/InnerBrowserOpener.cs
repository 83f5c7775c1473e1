using ZenFulcrum.EmbeddedBrowser;

namespace Components.Browser
{
    /// <summary>
    /// Opens the pages an embedded browser wants in a new window in the built-in browser window.
    /// </summary>
    public class InnerBrowserOpener : INewWindowHandler
    {
        public ZenFulcrum.EmbeddedBrowser.Browser CreateBrowser(ZenFulcrum.EmbeddedBrowser.Browser parent)
        {
            var inner = InnerBrowser.Instance;
            inner.gameObject.SetActive(true);
            return inner.Browser;
        }
    }
}
