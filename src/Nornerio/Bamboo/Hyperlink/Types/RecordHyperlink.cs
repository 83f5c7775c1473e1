namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 牌局记录链接对象。
    /// </summary>
    public class RecordHyperlink : IHyperlink
    {
        [Parsers.CommField("record/record-code")]
        public string recordCode;
    }
}
