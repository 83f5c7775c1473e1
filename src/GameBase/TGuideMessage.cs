/*
 * Guide prompt response holding a type, a message text and a target scene id, parsed from a list
 * tagged with this header.
 */
using System;
using System.Collections.Generic;
using Components;

namespace GameBase
{
    [EventQueueMessage(Channel="game.base")]
    [CommHeader("<sh_Guide_Msg>")]
    public struct TGuideMessage : IResponse
    {
        public TGuideMessageType type;
        public string message;
        public string targetSceneId;

        public void reset()
        {
            message = "";
            targetSceneId = "";
            type = TGuideMessageType.gmNone;
        }

        //转换字符串.
        public void Parse(List<string> strList, long ticks)
        {
            reset();
            // Reads elements 1 to 3. The integer is cast to the enum without a range check, so an
            // unknown code becomes an unnamed enum value.
            type = (TGuideMessageType)Int32.Parse(strList[1]);
            message = strList[2];
            targetSceneId = strList[3];
        }
    };
}
