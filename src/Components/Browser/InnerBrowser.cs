using System;
using UnityEngine;

namespace Components.Browser
{
    /// <summary>
    /// The built-in browser window of the PC build: one embedded browser kept across scenes. It
    /// shows a page with a title and a back button, reports every page it lands on, and calls
    /// onClose when the user leaves it with the back button.
    /// </summary>
    public class InnerBrowser : MonoBehaviour
    {
        private static InnerBrowser _instance;

        public static InnerBrowser Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("InnerBrowser");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<InnerBrowser>();
                }
                return _instance;
            }
        }

        private ZenFulcrum.EmbeddedBrowser.Browser _browser;
        private Action _onClose;
        private Action<string> _onPageLoaded;
        private string _loadedUrl;

        public string Title { get; private set; }
        public string BackText { get; private set; }

        public ZenFulcrum.EmbeddedBrowser.Browser Browser
        {
            get
            {
                if (_browser == null)
                {
                    _browser = gameObject.AddComponent<ZenFulcrum.EmbeddedBrowser.Browser>();
                }
                return _browser;
            }
        }

        public void OpenURL(string url, string title, string backText, Action onClose, Action<string> onPageLoaded)
        {
            Title = title;
            BackText = backText;
            _onClose = onClose;
            _onPageLoaded = onPageLoaded;
            _loadedUrl = null;
            gameObject.SetActive(true);
            Browser.Url = url;
        }

        /// <summary>
        /// Each new address the browser is on counts as a page load.
        /// </summary>
        private void Update()
        {
            if (_browser == null || _browser.Url == _loadedUrl) return;
            _loadedUrl = _browser.Url;
            _onPageLoaded?.Invoke(_loadedUrl);
        }

        /// <summary>
        /// The back button: the user leaves the page.
        /// </summary>
        public void OnClickBack()
        {
            var onClose = _onClose;
            Close();
            onClose?.Invoke();
        }

        /// <summary>
        /// Closes the window without telling onClose; the page is left blank.
        /// </summary>
        public void Close()
        {
            _onClose = null;
            _onPageLoaded = null;
            Browser.Url = "about:blank";
            _loadedUrl = Browser.Url;
            gameObject.SetActive(false);
        }
    }
}
