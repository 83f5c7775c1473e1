// Stand-in for ZenFulcrum Embedded Browser (ZenFulcrum.EmbeddedBrowser.Browser): an embedded web view. It holds
// its Url, size and settings; no page is loaded or rendered.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public partial class Browser : MonoBehaviour
    {
        public enum NewWindowAction
        {
            Ignore = 1,
            Redirect,
            NewBrowser,
            NewWindow,
        }

        public BrowserNative.ContextMenuOrigin allowContextMenuOn = BrowserNative.ContextMenuOrigin.Editable;

        string _url = "about:blank";

        public string Url
        {
            get => _url;
            set => _url = value ?? string.Empty;
        }

        public int Width { get; private set; } = 512;
        public int Height { get; private set; } = 512;

        public NewWindowAction NewWindowMode { get; private set; } = NewWindowAction.Redirect;
        public INewWindowHandler NewWindowHandler { get; private set; }

        /// <summary>
        /// In this stub LoadURL only stores the address and ignores force; ZenFulcrum's Browser
        /// navigates to the page instead.
        /// </summary>
        public void LoadURL(string url, bool force)
        {
            Url = url;
        }

        public void SetNewWindowHandler(NewWindowAction action, INewWindowHandler newWindowHandler)
        {
            NewWindowMode = action;
            NewWindowHandler = newWindowHandler;
        }
    }

    public interface INewWindowHandler
    {
        Browser CreateBrowser(Browser parent);
    }

    public static class BrowserNative
    {
        [System.Flags]
        public enum ContextMenuOrigin
        {
            Editable = 1 << 1,
            Image = 1 << 2,
            Selection = 1 << 3,
            Other = 1 << 0,
        }
    }
}
