/*
 * Holds the extra task data parsed from a server event: a title, destination text and image, and a
 * list of destinations. It also resolves how each destination looks. The stored appearance is used
 * unless its Body is the from-hyperlink marker and the destination links to a game.
 */
using System.Linq;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Debug;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace Components.ServerEvent
{
    [System.Serializable]
    public class TaskAddition
    {
        [CommField("destination/img-url")] public string destinationImgUrl;
        [CommField("destination/description")] public string destinationDescription;
        [CommField("title")] public string title;
        
        [CommField("destinations")]
        public TaskDestination[] destinations;
    }
    
    [System.Serializable]
    public class TaskDestination
    {
        [CommField("appearance")]
        public PropertyAppearance appearance = new PropertyAppearance();
        
        [CommField("hyperlink")]
        public IHyperlink hyperlink;

    }

    public static class TaskDestinationExtension
    {
        public static PropertyAppearance GetAppearance(this TaskDestination self)
        {
            var appearance = self.appearance;
            // If the marker is set but the link is not a GameHyperlink, the marker appearance is
            // returned unchanged. Otherwise the Body becomes the game type's name, and Custom
            // holds the server name as JSON.
            if (self.appearance.Body == "appearance.body/from-hyperlink" && self.hyperlink is GameHyperlink hyperlink)
            {
                appearance = new PropertyAppearance()
                {
                    Body = hyperlink.gameType.ToString(),
                    Custom = JsonUtility.ToJson(new GameServerPropConfig()
                    {
                        serverName = hyperlink.serverName
                    })
                };
            }

            return appearance;
        }
    }
}
