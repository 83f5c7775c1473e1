/*
 * Three keys under show/: duration, times and effect-level, apart from prop/effect-level.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class ShowNameSpace
    {
        public const string Duration = "show/duration";
        public const string Times = "show/times";
        public const string EffectLevel = "show/effect-level";
    }
}
