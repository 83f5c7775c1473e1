// Stand-in for ShareSDK for Unity (cn.sharesdk.unity3d): PlatformType, ResponseState, ContentType, WeChatContentType.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0,
        SinaWeibo = 1,
        TencentWeibo = 2,
        DouBan = 5,
        QZone = 6,
        Renren = 7,
        Kaixin = 8,
        Facebook = 10,
        Twitter = 11,
        YinXiang = 12,
        GooglePlus = 14,
        Instagram = 15,
        LinkedIn = 16,
        Tumblr = 17,
        Mail = 18,
        SMS = 19,
        Print = 20,
        Copy = 21,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
        Instapaper = 25,
        Pocket = 26,
        YouDaoNote = 27,
        Pinterest = 30,
        Flickr = 34,
        Dropbox = 35,
        VKontakte = 36,
        WeChatFavorites = 37,
        YiXinSession = 38,
        YiXinTimeline = 39,
        YiXinFav = 40,
        MingDao = 41,
        Line = 42,
        WhatsApp = 43,
        KakaoTalk = 44,
        KakaoStory = 45,
        FacebookMessenger = 46,
        Telegram = 47,
        Bluetooth = 48,
        AliSocial = 50,
        AliSocialTimeline = 51,
        Dingding = 52,
        YouTube = 53,
        MeiPai = 54,
        CMCC = 55,
        WechatPlatform = 997,
        QQPlatform = 998,
        Any = 999,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public enum ContentType
    {
        Auto = 0,
        Text = 1,
        Image = 2,
        Webpage = 4,
        Music = 5,
        Video = 6,
        App = 7,
        File = 8,
        Emoji = 9,
        MiniProgram = 10,
    }

    public class WeChatContentType
    {
        public const int Auto = 0;
        public const int Text = 1;
        public const int Image = 2;
        public const int Webpage = 4;
        public const int Music = 5;
        public const int Video = 6;
        public const int App = 7;
        public const int File = 8;
        public const int Emoji = 9;
        public const int MiniProgram = 10;
    }
}
