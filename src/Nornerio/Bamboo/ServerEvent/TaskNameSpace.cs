/*
 * Holds the string keys under which task fields are named, mostly with a "task/" prefix, with
 * "destination/" and "show-tags/" keys for values inside destinations and show tags. TaskShowTags
 * links its TimeLimited member to one of these keys through the CommField attribute.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    using Nornerio.Bamboo.Parsers;

    public static class TaskNameSpace
    {
        public const string Target = "task/target";
        public const string Finished = "task/finished";
        public const string ExpiredTimeStamp = "task/expired-at";
        public const string RewardSeedIds = "task/reward-seed-ids";
        public const string Title = "task/title";
        public const string Description = "task/description";
        public const string AppName = "task/app-name";
        public const string SubAppNames = "task/sub-app-names";
        public const string PropId = "task/prop-id";
        public const string PropName = "task/prop-name";
        public const string DestinationDescription = "task/destination-description";
        public const string Destinations = "task/destinations";
        public const string DestinationAppearance = "destination/appearance";
        public const string DestinationHyperlink = "destination/hyperlink";
        public const string Games = "task/games";
        public const string Servers = "task/servers";

        public const string ShowTags = "task/show-tags";
        /// <summary>
        /// Used as the CommField key of TaskShowTags.TimeLimited, not as a task field key.
        /// </summary>
        public const string ShowTagsTimeLimited = "show-tags/time-limited";
    }

    public enum TaskShowTags
    {
        /// <summary>
        /// First member, so it is 0 and the enum's default.
        /// </summary>
        UnKnown,
        [CommField(TaskNameSpace.ShowTagsTimeLimited)]
        TimeLimited,

        /// <summary>
        /// Alias with the same value 0 as UnKnown, so a case-sensitive name lookup accepts either
        /// spelling.
        /// </summary>
        unknown = UnKnown,
    }
}
