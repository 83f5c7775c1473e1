using Nornerio.Bamboo.Prop.Data;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 道具店链接对象：可指定要突出的商品、奖励类型和类别名。
    /// </summary>
    public class StoreHyperlink : IHyperlink
    {
        [Parsers.CommField("seed/id")]
        public string seedId;

        [Parsers.CommField("reward/type")]
        public PropertyRewardType seedRewardFilter;

        [Parsers.CommField("hyperlink/text")]
        public string text;

        [Parsers.CommField("type/name")]
        public string seedType;
    }
}
