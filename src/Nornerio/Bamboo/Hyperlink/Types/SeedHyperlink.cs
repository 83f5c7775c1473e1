namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 道具商品链接对象。
    /// </summary>
    public class SeedHyperlink : IHyperlink
    {
        [Parsers.CommField("seed/id")]
        public string seedId;
    }
}
