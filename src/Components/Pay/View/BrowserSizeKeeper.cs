/*
 * Holds the embedded browser's render size at the serialized width and height: it resizes on Awake
 * and again whenever a resize produces a texture of another size.
 */
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

namespace Components.Pay.View
{
    [RequireComponent(typeof(ZenFulcrum.EmbeddedBrowser.Browser))]
    public class BrowserSizeKeeper : MonoBehaviour
    {
        [SerializeField]
        private int browserWidth = 134;
        [SerializeField]
        private int browserHeight = 134;
        
        private ZenFulcrum.EmbeddedBrowser.Browser browser;

        private void Awake()
        {
            this.browser = GetComponent<ZenFulcrum.EmbeddedBrowser.Browser>();
            this.browser.afterResize += KeepBrowserSize;
            this.browser.Resize(browserWidth, browserHeight);
        }

        private void OnDestroy()
        {
            this.browser.afterResize -= KeepBrowserSize;
        }

        private void KeepBrowserSize(Texture2D renderImg)
        {
            // Only a size mismatch calls Resize, so a resize that already produced the target size
            // ends here instead of repeating.
            if (renderImg.width != browserWidth || renderImg.height != browserHeight)
            {
                this.browser.Resize(browserWidth, browserHeight);
            }
        }
    }
}
