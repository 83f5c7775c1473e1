/*
 * Static helpers build ShareSDK content and send it to a platform. Each Share method sends only
 * when the SDK instance is non-null and its client for the platform is valid, and otherwise does
 * nothing. The build methods return content without sending it. Webpage shares carry text, a
 * title, a link and an image given by URL or by local path, while image shares carry only a local
 * image path. Record and prop links are filled from format templates and escaped, and several
 * contents use the web logo for one fixed game sign.
 */
using System;
using cn.sharesdk.unity3d;
using GameBase;
using UnityEngine;

public class ShareSDKWrapper
{
    private const string csLogoUrl = "https://activity.game.example/androidApk/logo/{0}.png";
    private const string csDownloadUrl = "http://dy.game.example/downloads.html";

    private ShareSDK m_shareSdk;

    /// <summary>
    /// Puts the game sign into the template's single placeholder as given, without escaping.
    /// </summary>
    public static string getWebLogoUrl(string gameSign)
    {
        return string.Format(csLogoUrl, gameSign);
    }

    /// <summary>
    /// Sends a webpage share whose image is fetched by URL.
    /// </summary>
    public static void ShareUrl(ShareSDK sdk, PlatformType platform, string url, string title, string text, string imageUrl)
    {
        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            ShareContent content = new ShareContent();
            content.SetText(text);
            content.SetImageUrl(imageUrl);
            content.SetTitle(title);
            content.SetUrl(url);
            content.SetShareType(WeChatContentType.Webpage);

            sdk.ShareContent(platform, content);
        }
    }

    public static void ShareUrlWithGameLogo(string gameSign, ShareSDK sdk, PlatformType platform, string url, string title, string text)
    {
        // The logo path is looked up even when the share is skipped. It is a local path, so
        // SetImagePath is used instead of SetImageUrl.
        string logoPath = Common.GameConfig.Instance().GetLogoPath(gameSign);

        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            ShareContent content = new ShareContent();
            content.SetText(text);
            content.SetImagePath(logoPath);
            content.SetTitle(title);
            content.SetUrl(url);
            content.SetShareType(WeChatContentType.Webpage);

            sdk.ShareContent(platform, content);
        }
    }

    /// <summary>
    /// Sends one local image with no text, title or link.
    /// </summary>
    public static void ShareBalanceResult(ShareSDK sdk, PlatformType platform, string imgPath)
    {
        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            ShareContent content = new ShareContent();
            content.SetImagePath(imgPath);
            content.SetShareType(WeChatContentType.Image);

            sdk.ShareContent(platform, content);
        }
    }

    public static void ShareLikes(ShareSDK sdk, PlatformType platform, string title, string content, string url, string logoUrl)
    {
        // The arguments are reordered here: content becomes the share text and logoUrl becomes the
        // image URL.
        ShareUrl(sdk, platform, url, title, content, logoUrl);
    }

    public static void ShareAdvertisement(ShareSDK sdk, PlatformType platform, string title, string content, string url, string adImgPath)
    {
        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            ShareContent shareContent = new ShareContent();
            shareContent.SetImagePath(adImgPath);
            shareContent.SetShareType(WeChatContentType.Image);

            sdk.ShareContent(platform, shareContent);
        }
    }

    public static void RecommendToWeChatFriends(ShareSDK sdk, PlatformType platform, string title, string content, string url, string adImgPath)
    {
        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            ShareContent shareContent = new ShareContent();
            shareContent.SetText(content);
            shareContent.SetImagePath(adImgPath);
            shareContent.SetTitle(title);
            shareContent.SetUrl(url);
            shareContent.SetShareType(WeChatContentType.Webpage);

            sdk.ShareContent(platform, shareContent);
        }
    }

    public static void ShareImage(ShareSDK sdk, PlatformType platform, string imagePath, string content = "", string title = "", string url = "")
    {
        if ((null != sdk) && (sdk.IsClientValid(platform)))
        {
            // Only the image is required; text, title and link are added only when non-empty, so
            // the empty defaults leave them unset.
            ShareContent shareContent = new ShareContent();
            shareContent.SetImagePath(imagePath);
            if (!string.IsNullOrEmpty(content))
            {
                shareContent.SetText(content);
            }
            if (!string.IsNullOrEmpty(title))
            {
                shareContent.SetTitle(title);
            }
            if (!string.IsNullOrEmpty(url))
            {
                shareContent.SetUrl(url);
            }
            shareContent.SetShareType(WeChatContentType.Image);

            sdk.ShareContent(platform, shareContent);
        }
    }


    /// <summary>
    /// 构造战绩URL地址
    /// </summary>
    public static string buildShareRecordUrl(string recordID, string userName, string gameSign)
    {
        string formatStr = "https://gamerecord.game.example/share/index.html?rid={0}&sharer={1}&game={2}";
        // Every "3D" is removed, not just a leading one, and the result is lowercased with the
        // current culture; for example, "3DABC" becomes "abc".
        string sgSign = gameSign.Replace("3D", "").ToLower();
        // The assembled URL is escaped as a whole, so spaces and non-ASCII characters in the
        // record ID or user name are percent-encoded, while characters such as '&' and '=' are
        // left as they are.
        string shareUrl = System.Uri.EscapeUriString(string.Format(formatStr, recordID, userName, sgSign));

        return shareUrl;
    }

    /// <summary>
    /// 构造战绩内容体
    /// </summary>
    public static ShareContent buildShareRecord(string user, string gameSign, long winWuxing)
    {
        string title = "欢乐谷精彩牌局分享";
        // The first verb is used only when winWuxing is above zero, so zero takes the second. The
        // value is printed with its sign, and the game name comes from that sign's config.
        string text = string.Format("你的好友“{0}”在{1}{2}了{3}悟性精彩牌局，赶紧围观！", user,
            Configs.GetGameConfig(gameSign).GameName, winWuxing > 0 ? "赢" : "输", winWuxing);

        // The content holds the text, the logo URL and the title; no link or share type is set
        // here.
        ShareContent shareContent = new ShareContent();
        shareContent.SetText(text);
        shareContent.SetImageUrl(getWebLogoUrl("3DHJD"));
        shareContent.SetTitle(title);

        return shareContent;
    }

    /// <summary>
    /// 构造道具详情北URL地址
    /// </summary>
    public static string buildSharePropUrl(string propID, string userName)
    {
        string formatStr = "https://prop.game.example/newprop-web/index.html?sharer={0}&pid={1}";
        // The user name fills the first parameter and the prop ID the second; the URL is escaped
        // as a whole, the same way as the record link.
        string shareUrl = System.Uri.EscapeUriString(string.Format(formatStr, userName, propID));

        return shareUrl;
    }

    /// <summary>
    /// 构造道具分享内容体
    /// </summary>
    public static ShareContent buildShareProp(string propName, string userName)
    {
        string title = "欢乐谷道具转赠";
        string text = string.Format("你的好友“{0}”赠送你道具“{1}”，赶紧领取吧！", userName, propName);

        ShareContent shareContent = new ShareContent();
        shareContent.SetText(text);
        shareContent.SetImageUrl(getWebLogoUrl("3DHJD"));
        shareContent.SetTitle(title);

        return shareContent;
    }

    public static ShareContent buildRedPacketPropShareContent(string actName, string userName, long amount, string url)
    {
         ShareContent shareContent = new ShareContent();
		shareContent.SetTitle(actName);

        string formatStr = "你的好友“{0}”送来{1:0.##}元大红包，点击即领取，手快有，手慢没";
        // The amount is divided by 100 and formatted with up to two decimals: 1050 gives "10.5",
        // 1000 gives "10" and 1234 gives "12.34".
        string sharingText = string.Format(formatStr, userName, amount / 100f);
		shareContent.SetText(sharingText);

        shareContent.SetImageUrl(getWebLogoUrl("3DHJD"));
        shareContent.SetUrl(url);
        shareContent.SetShareType(WeChatContentType.Webpage);

        return shareContent;
    }

    /// <summary>
    /// Builds image-only content from a local path, with no text, title or link.
    /// </summary>
    public static ShareContent buildShareImage(string imagePath)
    {
        ShareContent shareContent = new ShareContent();
        shareContent.SetImagePath(imagePath);
        shareContent.SetShareType(WeChatContentType.Image);

        return shareContent;
    }
}
