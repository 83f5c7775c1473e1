// Stand-in for ShareSDK for Unity (cn.sharesdk.unity3d.ShareContent): the content of a share, held as set.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        readonly Hashtable _content = new Hashtable();

        public void SetTitle(string title) => _content["title"] = title;
        public void SetText(string text) => _content["text"] = text;
        public void SetUrl(string url) => _content["url"] = url;
        public void SetImageUrl(string imageUrl) => _content["imageUrl"] = imageUrl;
        public void SetImagePath(string imagePath) => _content["imagePath"] = imagePath;
        public void SetShareType(int shareType) => _content["shareType"] = shareType;

        public Hashtable GetShareParamsHashtable() => _content;
    }
}
