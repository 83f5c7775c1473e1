using System;
using System.Collections.Generic;
using GameBase;

namespace Components.Chat
{
    /// <summary>
    /// Chat messages from the servers. Each carries the chat as a TChatInfo; the header names the
    /// channel it came on (room, hall, team or a channel).
    /// </summary>
    public class Responses
    {
        /// <summary>
        /// Chat in a game room: header, room name, source, destination, content, type.
        /// </summary>
        [EventQueueMessage("", "game", Channel = "chat")]
        [CommHeader("<sg_Chat>")]
        public struct ChatInRoom : IResponse
        {
            public TChatInfo info;

            public void Parse(List<string> strList, Int64 ticks)
            {
                info = TChatInfo.UnpackRoomChat(strList, ticks);
            }
        }

        /// <summary>
        /// Chat in the hall: header, source, destination, content, type.
        /// </summary>
        [EventQueueMessage("", "game", Channel = "chat")]
        [CommHeader("<sh_Chat>")]
        public class ChatInHall : IResponse
        {
            public TChatInfo info;

            public void Parse(List<string> strList, Int64 ticks)
            {
                info = TChatInfo.UnpackHallChat(strList, ticks);
            }
        }

        /// <summary>
        /// Chat among a team's members, laid out as the hall chat; always of the team type.
        /// </summary>
        [EventQueueMessage("", "game", Channel = "chat")]
        [CommHeader("<sh_Consortia_Chat>")]
        public class ConsortiaChat : IResponse
        {
            public TChatInfo info;

            public void Parse(List<string> strList, Int64 ticks)
            {
                info = TChatInfo.UnpackHallChat(strList, ticks);
                info.m_Type = TChatType.ctConsortia;
            }
        }

        /// <summary>
        /// Chat on a channel, laid out as the hall chat.
        /// </summary>
        [EventQueueMessage("", "game", Channel = "chat")]
        [CommHeader("<sh_Channel_Chat>")]
        public class ChannelChat : IResponse
        {
            public TChatInfo info;

            public void Parse(List<string> strList, Int64 ticks)
            {
                info = TChatInfo.UnpackHallChat(strList, ticks);
            }
        }
    }
}
