/*
 * Turns the server's split response strings into value types, one struct per header tag. Each
 * Parse reads fixed positions from the list and converts them with int.Parse, SysImport.strToBool
 * and MessageHelper.ParseTileCodeList. Most layouts index every field directly, so a short list
 * throws. SelectAction, SeizePai and ParseGangInfos are the exceptions and accept missing trailing
 * fields. The static useActionKey flag is read by every SelectAction parse, so it must be set
 * before such messages are parsed.
 */
using System;
using System.Collections.Generic;
using GameBase;

namespace Mahjong.Messages
{
    /// <summary>
    /// Game responses shared by the mahjong rooms. Game messages carry the room at index 1, so
    /// their fields start at index 2. DiceDrop and WinFan differ by game and live in each game's
    /// own Resp subclass.
    /// </summary>
    public class Resp
    {
        /// <summary>
        /// When set, SelectAction carries the action key right after the seat.
        /// </summary>
        public static bool useActionKey = false;

        /// <summary>
        /// Every response below carries this same pair of attributes: the comm channel and its own
        /// header tag.
        /// </summary>
        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Queue_Ok>")]
        public struct QueueOk : IResponse
        {
            /// <summary>
            /// The message has nothing after the room, so receiving it is all it tells.
            /// </summary>
            public void Parse(List<string> strList, long ticks)
            {
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Fa_Pai>")]
        public struct FaPai : IResponse
        {
            public int seatIndex;
            public int[] tileCodes;

            public void Parse(List<string> strList, long ticks)
            {
                // The tile list comes as one field, which MessageHelper.ParseTileCodeList splits
                // into codes.
                seatIndex = int.Parse(strList[2]);
                tileCodes = MessageHelper.ParseTileCodeList(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Remain_Dealer>")]
        public struct RemainDealer : IResponse
        {
            public int seatIndex;
            public int times;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // Read as a plain integer; a non-number throws FormatException.
                times = int.Parse(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Dice_Select>")]
        public struct DiceSelect : IResponse
        {
            public int seatIndex;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Select_Action>")]
        public struct SelectAction : IResponse
        {
            public int seatIndex;
            public int actionKey;
            public int tileCode;
            public bool canPeng;
            public bool canWin;
            public List<GangInfo> gangList;
            public EatFlag eatFlag;
            public List<GangInfo> buList;

            /// <summary>
            /// The gang list, eat flag and bu list are optional trailing fields; a missing list
            /// stays empty, never null.
            /// </summary>
            public void Parse(List<string> strList, long ticks)
            {
                // A running index lets the optional action key shift every later field. Without
                // the key, seat is at 2, tile 3, peng 4, win 5, gang list 6, eat flag 7 and bu
                // list 8.
                var index = 2;
                seatIndex = int.Parse(strList[index++]);
                // With the key set, the key takes index 3 and every later field moves up one: tile
                // at 4, through bu list at 9.
                if (useActionKey) actionKey = int.Parse(strList[index++]);
                tileCode = int.Parse(strList[index++]);
                canPeng = SysImport.strToBool(strList[index++]);
                canWin = SysImport.strToBool(strList[index++]);
                // A field is present only while Count is greater than index. A six-entry message
                // without the key stops after canWin at index 6, so both lists come back empty and
                // eatFlag is None.
                gangList = ParseGangInfos(strList.Count > index ? strList[index++] : null);
                // byte.Parse limits the flag to 0..255; a larger value throws OverflowException
                // before the cast.
                eatFlag = strList.Count > index ? (EatFlag)byte.Parse(strList[index++]) : EatFlag.None;
                // The bu list is checked only after the eat flag, so it can appear only when the
                // eat flag does.
                buList = ParseGangInfos(strList.Count > index ? strList[index++] : null);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Select_Action_Cancel>")]
        public struct SelectActionCancel : IResponse
        {
            public int seatIndex;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Seize_Pai>")]
        public struct SeizePai : IResponse
        {
            public int seatIndex;
            public SeizeType type;
            public int[] tileCodes;
            public bool isReadyToWin;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // The enum cast keeps any integer, whether or not it names a defined member.
                type = (SeizeType)int.Parse(strList[3]);
                tileCodes = MessageHelper.ParseTileCodeList(strList[4]);
                // The && short-circuits, so a five-entry message gives false without indexing past
                // the end.
                isReadyToWin = strList.Count > 5 && SysImport.strToBool(strList[5]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Da_Pai>")]
        public struct DaPai : IResponse
        {
            public int seatIndex;
            public int[] tileCodes;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                tileCodes = MessageHelper.ParseTileCodeList(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Eat_Pai>")]
        public struct EatPai : IResponse
        {
            public int seatIndex;
            public int tileCode;
            public EatFlag eatFlag;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                tileCode = int.Parse(strList[3]);
                eatFlag = (EatFlag)byte.Parse(strList[4]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Pen_Pai>")]
        public struct PengPai : IResponse
        {
            public int seatIndex;
            public int tileCode;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                tileCode = int.Parse(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Gang_Pai>")]
        public struct GangPai : IResponse, IGangBuGameMessage
        {
            public int seatIndex { get; set; }
            public GangInfo info { get; set; }

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // Tile code at index 3 and gang type at index 4 build one GangInfo.
                info = new GangInfo(int.Parse(strList[3]), (GangInfo.Type)int.Parse(strList[4]));
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Bu_Zhang>")]
        public struct BuZhangPai : IResponse, IGangBuGameMessage
        {
            public int seatIndex { get; set; }
            public GangInfo info { get; set; }

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // Same layout as GangPai: seat, then tile code and type.
                info = new GangInfo(int.Parse(strList[3]), (GangInfo.Type)int.Parse(strList[4]));
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Listening_State>")]
        public struct ListeningState : IResponse
        {
            public int seatIndex;
            public bool isReadyToWin;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // The flag goes through SysImport.strToBool like the other booleans in this class.
                isReadyToWin = SysImport.strToBool(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Select_HaiDi>")]
        public struct SelectHaiDi : IResponse
        {
            public int seatIndex;
            public float countdownMs;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // Invariant culture makes "1.5" parse the same whatever the device's locale.
                countdownMs = float.Parse(strList[3], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Select_HaiDi_Result>")]
        public struct SelectHaiDiResult : IResponse
        {
            public int getterSeatIndex;
            public bool isGet;
            public int tileCode;

            public void Parse(List<string> strList, long ticks)
            {
                getterSeatIndex = int.Parse(strList[2]);
                isGet = SysImport.strToBool(strList[3]);
                // The tile code is read whether isGet is true or false, so the field must always
                // be present.
                tileCode = int.Parse(strList[4]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Hidden_Pai>")]
        public struct HiddenPai : IResponse
        {
            public int seatIndex;
            public int[] tileCodes;

            public void Parse(List<string> strList, long ticks)
            {
                // Same seat-then-tile-list layout as FaPai, DaPai and HandPai.
                seatIndex = int.Parse(strList[2]);
                tileCodes = MessageHelper.ParseTileCodeList(strList[3]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Win_Pai>")]
        public struct WinPai : IResponse
        {
            public int seatIndex;
            /// <summary>
            /// The seat that discarded the winning tile; the winner's own seat on a self-drawn win.
            /// </summary>
            public int loserSeatIndex;
            public int[] winTileCodes;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                loserSeatIndex = int.Parse(strList[3]);
                // The win tiles arrive as one list field, like the hand lists.
                winTileCodes = MessageHelper.ParseTileCodeList(strList[4]);
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Win_None>")]
        public struct WinNone : IResponse
        {
            /// <summary>
            /// Carries no fields; the header alone reports the outcome.
            /// </summary>
            public void Parse(List<string> strList, long ticks)
            {
            }
        }

        [EventQueueMessage("", MahjongChannels.csChannelComm)]
        [CommHeader("<sg_Hand_Pai>")]
        public struct HandPai : IResponse
        {
            public int seatIndex;
            public int[] tileCodes;

            public void Parse(List<string> strList, long ticks)
            {
                seatIndex = int.Parse(strList[2]);
                // Index 3 holds the whole hand as one list field.
                tileCodes = MessageHelper.ParseTileCodeList(strList[3]);
            }
        }

        /// <summary>
        /// Entries come as code and type pairs split by ';', e.g. "12;1;25;2" gives two gangs.
        /// </summary>
        static List<GangInfo> ParseGangInfos(string str)
        {
            // A new list on every call, so each parsed message owns its own.
            var list = new List<GangInfo>();
            // A missing optional field gives an empty list, never null.
            if (str == null) { return list; }
            // RemoveEmptyEntries drops doubled or trailing separators, so "12;1;" reads like
            // "12;1" and an empty string gives no entries.
            var strArray = str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Entries are taken in pairs. An odd trailing entry is dropped: "12;1;25" gives one
            // gang.
            for (var i = 0; i + 1 < strArray.Length; i += 2)
            {
                // int.Parse throws on any entry that is not a number, which fails the whole
                // message.
                list.Add(new GangInfo(int.Parse(strArray[i]), (GangInfo.Type)int.Parse(strArray[i + 1])));
            }
            return list;
        }
    }
}
