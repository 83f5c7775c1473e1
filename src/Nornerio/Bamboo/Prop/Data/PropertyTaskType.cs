/*
 * Task types: unknown is 0 and untagged, singleGame is 1 and tagged with Kw.Singlegame, and
 * SingleGame is its alias.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// 任务类型枚举
    /// </summary>
    public enum PropertyTaskType
    {
        unknown = 0,
        [CommField(Kw.Singlegame)] singleGame = 1,

        SingleGame = singleGame,
    }
}
