/*
 * Limitation data kept on a seed itself. A seed has no creation time, so CreationMs returns
 * long.MinValue.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public abstract class ALimitedItemSeed : ILimitation
    {
        [Parsers.CommField("store/valid-duration", -1)]
        public long durationMs;

        [Parsers.CommField("entity/duration", -1)]
        public long entityDurationMs;

        [Parsers.CommField("store/bet-range")]
        public string[] betRange;

        [Parsers.CommField("store/games")]
        public ServerGameType[] games;

        [Parsers.CommField("store/platforms")]
        public string[] platforms;

        public long CreationMs => long.MinValue;

        /// <summary>
        /// entityDurationMs is used unless it is -1, the value also passed to its CommField. Entity
        /// -1 with durationMs 3600000 gives 3600000; entity 0 gives 0.
        /// </summary>
        public long DurationMs
        {
            get { return entityDurationMs != -1 ? entityDurationMs : durationMs; }
        }

        public string[] BetRange => betRange;

        public ServerGameType[] Games => games;

        public string[] Platforms => platforms;
    }
}
