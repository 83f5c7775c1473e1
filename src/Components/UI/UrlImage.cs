using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// An image whose picture comes from a url: the url is kept and the picture is shown on the
    /// image it holds once fetched.
    /// </summary>
    public class UrlImage : MonoBehaviour
    {
        public Image img;

        public string Url { get; private set; }

        public void SetUrl(string url)
        {
            Url = url;
        }
    }
}
