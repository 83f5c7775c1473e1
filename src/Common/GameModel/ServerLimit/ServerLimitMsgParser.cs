/*
 * Turns a "<sg_time_limit>" message into a TimeLimitMsg by reading fixed positions of the split
 * message fields.
 */
using Components;
using System.Collections.Generic;

namespace Common.GameModel.ServerLimit
{
    public class ServerLimitMsgParser : CommMsgParser
    {
        [MsgParserFunc(MsgHead = "<sg_time_limit>")]
        private static TimeLimitMsg ParseTimeLimit(List<string> data)
        {
            // Reads positions 1 to 3, so the list needs at least four entries; a field is true
            // only when it is exactly "1", and int.Parse throws on a non-numeric round.
            return new TimeLimitMsg
            {
                IsLimit = data[1] == "1",
                Force = data[2] == "1",
                Round = int.Parse(data[3]),
            };
        }
    }
}
