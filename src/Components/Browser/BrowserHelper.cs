/*
 * Opens a URL according to the platform flags: an in-app browser on mobile outside the editor, an
 * embedded browser on PC, and otherwise the system URL handler.
 */
using System;
using UnityEngine;

namespace Components.Browser
{
    public static class BrowserHelper
    {
        //多端打开浏览器的逻辑实现
        public static void OpenURL(string url, string sTitle="", string sBack="返回游戏", Action onClose = null)
        {
            // The editor check comes first, so a mobile setting inside the editor falls through to
            // the later branches. Only the PC branch passes onClose on.
            if (FeatureConfig.IsMobile && !FeatureConfig.IsInEditor)
            {
                var displayOption = new InAppBrowser.DisplayOptions
                {
                    backButtonText = sBack,
                    displayURLAsPageTitle = false,
                    pageTitle = sTitle
                };
                InAppBrowser.OpenURL(url, displayOption);
            }
            else if (FeatureConfig.IsPC)
            {
                //内置browser
                InnerBrowser.Instance.OpenURL(url, sTitle, sBack, onClose, null);
            }
            else
            {
                Application.OpenURL(url);
            }
        }
    }
}
