/*
 * Builds the outgoing mahjong game requests. Each struct is queued on the comm channel, and its
 * Assemble turns its fields into the string list sent under its CommHeader through
 * CommHelper.Assemble. NullPai, PengPai, EatPai, GangPai, BuZhangPai and WinPai go through
 * AssembleAction, which inserts the action key only while the shared useActionKey flag is set. The
 * other requests always send room, seat and then their fields.
 */
using System.Collections.Generic;
using GameBase;

namespace Mahjong.Messages
{
    /// <summary>
    /// Game requests shared by the mahjong rooms: header, room, seat, then the fields. The answers
    /// to an offered action carry its action key after the seat when useActionKey is set.
    /// </summary>
    public class Req
    {
        /// <summary>
        /// This is one static switch for every room in the process, and it changes the field layout
        /// of every action answer, so it has to be set before any such request is assembled.
        /// </summary>
        public static bool useActionKey = false;

        static List<string> AssembleAction(IRequest raw, string roomName, int seatIndex, int actionKey, params object[] fields)
        {
            // Example: PengPai with room r1, seat 2, action key 5 and tile 17 assembles to r1, 2,
            // 5, 17 with the flag set and to r1, 2, 17 without it.
            var items = new List<object> { roomName, seatIndex };
            if (useActionKey) items.Add(actionKey);
            items.AddRange(fields);
            return CommHelper.Assemble(raw, items.ToArray());
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Dice_Select>")]
        public struct DiceSelect : IRequest
        {
            public string roomName;
            public int seatIdx;

            public List<string> Assemble(long ticks)
            {
                // No action key here, even when useActionKey is set.
                return CommHelper.Assemble(this, roomName, seatIdx);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Da_Pai>")]
        public struct DaPai : IRequest
        {
            public string roomName;
            public int seatIndex;
            public int tileCode;

            public List<string> Assemble(long ticks)
            {
                // Like DiceSelect, this is sent without an action key.
                return CommHelper.Assemble(this, roomName, seatIndex, tileCode);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Null_Pai>")]
        public struct NullPai : IRequest
        {
            public string roomName;
            public int seatIndex;
            public int actionKey;

            public List<string> Assemble(long ticks)
            {
                // It carries nothing beyond the key, so with the flag off it is just room and
                // seat.
                return AssembleAction(this, roomName, seatIndex, actionKey);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Pen_Pai>")]
        public struct PengPai : IRequest
        {
            public string roomName;
            public int seatIndex;
            public int actionKey;
            public int tileCode;

            public List<string> Assemble(long ticks)
            {
                return AssembleAction(this, roomName, seatIndex, actionKey, tileCode);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Eat_Pai>")]
        public struct EatPai : IRequest
        {
            public string roomName;
            public int seatIndex;
            public int actionKey;
            public int tileCode;
            public EatFlag eatFlag;

            public List<string> Assemble(long ticks)
            {
                // eatFlag travels as its integer value after the tile.
                return AssembleAction(this, roomName, seatIndex, actionKey, tileCode, (int)eatFlag);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Gang_Pai>")]
        public struct GangPai : IRequest, IGangBuGameRequest
        {
            /// <summary>
            /// These are properties rather than fields, so GangPai and BuZhangPai can be handled
            /// alike through IGangBuGameRequest.
            /// </summary>
            public string roomName { get; set; }
            public int seatIndex { get; set; }
            public int actionKey { get; set; }
            public GangInfo info { get; set; }

            public List<string> Assemble(long ticks)
            {
                // GangInfo goes as two fields, the tile and then the type number, not as the
                // ';'-joined text of its ToString.
                return AssembleAction(this, roomName, seatIndex, actionKey, info.tileCode, (int)info.type);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Bu_Zhang>")]
        public struct BuZhangPai : IRequest, IGangBuGameRequest
        {
            public string roomName { get; set; }
            public int seatIndex { get; set; }
            public int actionKey { get; set; }
            public GangInfo info { get; set; }

            public List<string> Assemble(long ticks)
            {
                return AssembleAction(this, roomName, seatIndex, actionKey, info.tileCode, (int)info.type);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Win_Pai>")]
        public struct WinPai : IRequest
        {
            public string roomName;
            public int seatIndex;
            public int actionKey;
            public int tileCode;

            public List<string> Assemble(long ticks)
            {
                return AssembleAction(this, roomName, seatIndex, actionKey, tileCode);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<cg_Select_HaiDi>")]
        public struct SelectHaiDi : IRequest
        {
            public string roomName;
            public int seatIndex;
            public bool isGet;

            public List<string> Assemble(long ticks)
            {
                // isGet is sent as the text that SysImport.boolToStr gives.
                return CommHelper.Assemble(this, roomName, seatIndex, SysImport.boolToStr(isGet));
            }
        }
    }
}
