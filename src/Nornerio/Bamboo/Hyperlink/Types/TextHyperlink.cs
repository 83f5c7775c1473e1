namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 文本链接对象。
    /// </summary>
    public class TextHyperlink : IHyperlink
    {
        [Parsers.CommField("hyperlink/text")]
        public string text;
    }
}
