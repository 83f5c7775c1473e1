/*
 * Chooses which event class a JSON event is parsed into, based on its event/type string. The prop,
 * big-win and task types get their derived classes. Every other case falls back to the base
 * ServerEventData, including a missing, non-string or unparsable type.
 */
using Nornerio.Bamboo.Parsers.JsonParser;
using LitJson;
using Nornerio.Bamboo.Extensions.LitJsonExtension;

namespace Nornerio.Bamboo.ServerEvent
{
    public static class ServerEventParser
    {
        public static IServerEvent ParseJson(Parser parser, JsonData jsonData)
        {
            // If the key is missing or its value is not a string, type detection is skipped and
            // the base event class is used.
            if (jsonData.TryGetValue("event/type", out var eType) && eType.IsString)
            {
                if (parser.TryParse(eType, out ServerEventType type))
                {
                    switch (type)
                    {
                        // These cases break out of the switch to the base-class parse below, the
                        // same as default.
                        case ServerEventType.Unknown:
                            break;
                        case ServerEventType.EnterServer:
                            break;
                        case ServerEventType.LeaveServer:
                            break;
                        case ServerEventType.PropNew:
                        case ServerEventType.PropUse:
                        case ServerEventType.Prop:
                            return parser.Parse<ServerPropEventData>(jsonData);
                        case ServerEventType.BigWin:
                            return parser.Parse<ServerBigWinEventData>(jsonData);
                        case ServerEventType.TaskProgress:
                            return parser.Parse<ServerTaskEventData>(jsonData);
                        default:
                            break;
                    }
                }
            }

            return parser.Parse<ServerEventData>(jsonData);
        }
    }
}
