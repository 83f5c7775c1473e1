/*
 * Holds one chat line and builds it from a server string list. Hall and room messages share the
 * content order of sender, receiver, text and type, but the room layout starts one position later.
 * The type code goes through intToChatType, and a non-numeric code makes Int32.Parse throw.
 */
using System;
using System.Collections.Generic;
using GameBase.EngineImport;
using Components;

namespace GameBase
{
    //注：此结构体被外部C#和C++代码共享.

    [EventQueueMessage(Channel="game.base")]
    public struct TChatInfo
    {
        public string       m_SrcName;
        public string       m_DestName;
        public string       m_Content;
        public int          m_SrcSeatIndex;
        public int          m_DestSeatIndex;
        public int          m_SrcViewIndex;
        public int          m_DestViewIndex;
        public TChatType    m_Type;
        public long         m_ReceivedTimeTicks;

        /// <summary>
        /// -1 marks the seat and view indices as unassigned.
        /// </summary>
        public void reset()
        {
            m_SrcName = "";
            m_DestName = "";
            m_Content = "";
            m_SrcSeatIndex = -1;
            m_DestSeatIndex = -1;
            m_SrcViewIndex = -1;
            m_DestViewIndex = -1;
            m_Type  = TChatType.ctCommon;
            m_ReceivedTimeTicks = 0;
        }

        public static TChatType intToChatType(int idx)
        {
            // Codes 1 to 3 have their own types; 0 and every other value fall back to ctCommon.
            switch (idx)
            {
                case 1: return TChatType.ctSystem;
                case 2: return TChatType.ctConsortia;
                case 3: return TChatType.ctGroup;
                default: return TChatType.ctCommon;
            }
        }

        //大厅内聊天的解包.
        public static TChatInfo UnpackHallChat(List<string> strList, long receivedTimeTicks)
        {
            TChatInfo info = new TChatInfo();
            // Reset first, so the seat and view indices, which this layout does not carry, read
            // -1.
            info.reset();
            info.m_SrcName = strList[1];
            info.m_DestName = strList[2];
            info.m_Content = strList[3];
            info.m_Type = intToChatType(Int32.Parse(strList[4]));
            info.m_ReceivedTimeTicks = receivedTimeTicks;
            return info;
        }

        //房间内聊天的解包.
        public static TChatInfo UnpackRoomChat(List<string> strList, long receivedTimeTicks)
        {
            // No reset here: the seat and view indices keep the struct default of 0, and the
            // strings come from elements 2 to 5.
            TChatInfo info = new TChatInfo();
            info.m_SrcName = strList[2];
            info.m_DestName = strList[3];
            info.m_Content = strList[4];
            info.m_Type = intToChatType(Int32.Parse(strList[5]));
            info.m_ReceivedTimeTicks = receivedTimeTicks;
            return info;
        }

	}
}
