// Stand-in for the InAppBrowser plugin (the mobile in-app web view, global `InAppBrowser`): there is no web view on
// this machine; OpenURL hands the address to Application.OpenURL, which only logs it.
using UnityEngine;

public class InAppBrowser
{
    public struct DisplayOptions
    {
        public string pageTitle;
        public string backButtonText;
        public bool displayURLAsPageTitle;
    }

    public static void OpenURL(string URL, DisplayOptions displayOptions) => Application.OpenURL(URL);
}
