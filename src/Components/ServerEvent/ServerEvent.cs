/*
 * Data shapes for server events, each field tagged with the key path it is read from: a common
 * event header, task destinations and task details. TaskDestination.GetAppearance substitutes a
 * body taken from the hyperlink when the stored body is the FromHyperlink marker.
 */
using System;
using System.Linq;
using GameBase.Http;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using SimpleJson2;
using UniRx;

namespace Components.ServerEvent
{
    public class ServerEvent
    {
        /// <summary>
        /// eventName is what the event streams compare against topic names.
        /// </summary>
        [CommField("event/name", null)]
        public string eventName;
        [CommField("event/username", null)]
        public string eventUserName;
        [CommField("event/app-name", null)]
        public string eventAppName;
        
        public override string ToString()
        {
            return "[eventName:" + eventName + ", eventUserName:" + eventUserName + ", eventAppName:" + eventAppName + "]";
        }
    }

    public class TaskDestinationSpecialAppr
    {
        /// <summary>
        /// Marker value in appearance.Body meaning the real body must come from the destination's
        /// hyperlink.
        /// </summary>
        public const string FromHyperlink = "appearance.body/from-hyperlink";
    }

    [Serializable]
    public class TaskDestination
    {

        [CommField("destination/appearance", null)]
        public PropertyAppearance appearance;
        [CommField("destination/hyperlink", null)]
        public IHyperlink hyperlink;

        public PropertyAppearance GetAppearance()
        {
            // Only the body is replaced, with shell and level copied; in every other case the
            // stored object itself is returned.
            if (appearance.Body == TaskDestinationSpecialAppr.FromHyperlink)
            {
                return new PropertyAppearance()
                {
                    Body = Prop.PropAppearance.GetApprFromHyperlink(hyperlink),
                    Shell = appearance.Shell,
                    Level = appearance.Level
                };
            }

            return appearance;
        }
    }

    [Serializable]
    public class TaskAddition
    {
        [CommField("addition/title", null)]
        public string title;
        [CommField("steps", null)]
        public int steps;
        [CommField("addition/destination-description", null)]
        public string destinationDescription;
        [CommField("addition/destinations", null)]
        public TaskDestination[] destinations;
        [CommField("task/effect-level", null)]
        public long taskEffectLevel;
        [CommField("addition/show-tags", null)]
        public ShowTags[] showTags;
    }

    public static class TaskEventName
    {
        public static string MiniGames = "app.mini-games-duiju-task";
    }
}
