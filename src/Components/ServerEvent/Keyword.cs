/*
 * Keyword constants for server event data, grouped by namespace, plus ToSafeString, which turns a
 * keyword into a plain identifier.
 */
using Nornerio.Bamboo.Prop.Data;
using Robertluo;

namespace Components.ServerEvent
{
    public static class Keyword
    {
        /// <summary>
        /// Drops every ':' and turns '/' into '_'; a keyword printed as :action/button becomes
        /// action_button.
        /// </summary>
        public static string ToSafeString(this Edn edn)
        {
            return edn.ToString().Replace(":", "").Replace("/", "_");
        }
        /// <summary>
        /// Has no namespace, unlike the grouped keywords below.
        /// </summary>
        public static readonly Edn Type = Edn.Kw(null, "type");

        public static class Event
        {
            const string NameSpace = "event";
            /// <summary>
            /// Built by parsing the full namespaced text instead of through Edn.Kw with NameSpace.
            /// </summary>
            public static readonly Edn StatisticId = EdnHelper.ParseKw("event/statistic-id");
        }

        public static class Action
        {
            const string NameSpace = "action";
            public static readonly Edn ShowDirectEvent = Edn.Kw(NameSpace, "show-direct-event");
            public static readonly Edn ClickDirectEvent = Edn.Kw(NameSpace, "click-direct-event");
            public static readonly Edn CloseDirectEvent = Edn.Kw(NameSpace, "close-direct-event");
            public static readonly Edn MatchThreeEvent = Edn.Kw(NameSpace, "match-three-event");
        }

        public static class Click
        {
            const string NameSpace = "click";
            public static readonly Edn Button = Edn.Kw(NameSpace, "button");
        }
    }
}
