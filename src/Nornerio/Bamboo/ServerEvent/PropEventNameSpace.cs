/*
 * Keys for a single prop under event/: a prop id, a seed id and a prop.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class PropEventNameSpace
    {
        public const string PropId = "event/prop-id";
        public const string SeedId = "event/seed-id";
        public const string Prop = "event/prop";
    }
}
