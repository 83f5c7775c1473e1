namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 用户链接对象。
    /// </summary>
    public class UserHyperlink : IHyperlink
    {
        [Parsers.CommField("user/name")]
        public string username;
    }
}
