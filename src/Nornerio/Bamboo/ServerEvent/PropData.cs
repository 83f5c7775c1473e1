/*
 * PropOperationType numbers the operations on a prop, Buy 1 to AcceptTransfer 5, tagging each with
 * a PropDataNameSpace string; Unknow is 0 and untagged.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public enum PropOperationType
    {
        Unknow = 0,
        [CommField(PropDataNameSpace.OpBuy)] Buy,
        [CommField(PropDataNameSpace.OpReward)] Reward,
        [CommField(PropDataNameSpace.OpGenerate)] Generate,
        [CommField(PropDataNameSpace.OpUse)] Use,
        [CommField(PropDataNameSpace.OpAcceptTransfer)] AcceptTransfer,
    }

    public static class PropDataNameSpace
    {
        /// <summary>
        /// PropId is prop/id, the same string as Kw.NsProp.Id, and the operation values share the
        /// prop/ prefix with these keys.
        /// </summary>
        public const string PropId = "prop/id";
        public const string SeedId = "prop/seed-id";

        public const string OpType = "prop/op.type";
        public const string OpBuy = "prop/buy";
        public const string OpReward = "prop/reward";
        public const string OpGenerate = "prop/generate";
        public const string OpUse = "prop/use";
        public const string OpAcceptTransfer = "prop/accept-transfer";
    }
}
