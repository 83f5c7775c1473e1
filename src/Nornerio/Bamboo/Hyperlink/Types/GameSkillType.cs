using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;

namespace Nornerio.Bamboo.Hyperlink.Types
{
    /// <summary>
    /// 游戏技能类型，值为 match-three-effect 命名空间的关键字。
    /// </summary>
    public enum GameSkillType
    {
        Unknown = 0,
        [CommField(Kw.NsGameSkill.MatchThreeExplosionAll)] MatchThreeEffectExplosionAll = 1,
        [CommField("match-three-effect/explosion-line")] MatchThreeEffectExplosionLine = 2,
        [CommField(Kw.NsGameSkill.MatchThreeReduceTime)] MatchThreeEffectReduceTime = 3,
    }
}
