using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// 任务所支持的游戏类型。
    /// </summary>
    public enum PropertyTaskGameType
    {
        unknown = 0,
        /// <summary>
        /// Member names match the keyword strings, which also appear in ServerGameType.
        /// </summary>
        [CommField(Kw.MsxyEasy)] msxy_easy = 1,
        [CommField(Kw.MsxyDevil)] msxy_devil = 2,

        // The same values under the names other callers use.
        MsxyNormal = msxy_easy,
        MsxyDevil = msxy_devil,
    }
}
