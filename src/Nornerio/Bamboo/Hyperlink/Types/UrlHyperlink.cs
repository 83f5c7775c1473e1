namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 网址链接对象：显示的文本和要打开的网址。
    /// </summary>
    public class UrlHyperlink : IHyperlink
    {
        [Parsers.CommField("hyperlink/text")]
        public string text;

        [Parsers.CommField("hyperlink/url")]
        public string url;
    }
}
