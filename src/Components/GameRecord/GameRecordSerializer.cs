/*
 * Writes a GameRecord to a stream as binary and reads it back, either whole or only its header.
 * Serialize writes fields in a fixed order. Deserialize and DeserializeHeader both go through
 * Read, which checks the magic and version before passing the reader to a delegate that must read
 * the fields in that same order. Read also turns end-of-stream, I/O and string-prefix errors into
 * BadFormatException. Both the writer and the reader leave the stream open, so the caller still
 * owns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common;

namespace Components.GameRecord
{
    /// <summary>
    /// The record file: the magic "GREC", the format version, the header, then the room, the seat
    /// and the messages (time ticks and strings). The header comes first so that lists read only
    /// it. FilePath is not written; the loader sets it.
    /// </summary>
    public class GameRecordSerializer : ISerializer
    {
        /// <summary>
        /// Four bytes; Read decodes the first four bytes of a stream as ASCII and compares them
        /// with "GREC".
        /// </summary>
        private static readonly byte[] magic = Encoding.ASCII.GetBytes("GREC");
        /// <summary>
        /// Read rejects any other stored value with FormatNotSupportException, so a change to the
        /// layout that bumps this also stops older files from loading.
        /// </summary>
        private const int version = 1;

        public void Serialize(GameRecord @file, Stream stream)
        {
            // leaveOpen is true: disposing the writer does not close the caller's stream. Strings
            // are written UTF-8 with a length prefix.
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(magic);
                writer.Write(version);
                WriteHeader(writer, @file.Header);
                // A null room name is saved as "", so it reads back as an empty string, not null;
                // the same holds for each string field and message string.
                writer.Write(@file.RoomName ?? "");
                writer.Write(@file.SeatIndex);
                // Messages are count-prefixed, and ReadCount rejects a negative count when
                // reading.
                writer.Write(@file.Messages.Count);
                foreach (var msg in @file.Messages)
                {
                    writer.Write(msg.TimeTicks);
                    // A null Data list is saved as zero strings and reads back as an empty list.
                    var data = msg.Data ?? new List<string>();
                    writer.Write(data.Count);
                    foreach (var s in data)
                    {
                        writer.Write(s ?? "");
                    }
                }
            }
        }

        public GameRecord Deserialize(Stream stream)
        {
            return Read(stream, reader =>
            {
                var record = new GameRecord { Header = ReadHeader(reader) };
                record.RoomName = reader.ReadString();
                record.SeatIndex = reader.ReadInt32();
                int count = ReadCount(reader);
                for (int i = 0; i < count; i++)
                {
                    var msg = new Message { TimeTicks = reader.ReadInt64() };
                    int n = ReadCount(reader);
                    msg.Data = new List<string>(n);
                    for (int j = 0; j < n; j++)
                    {
                        msg.Data.Add(reader.ReadString());
                    }
                    record.Messages.Add(msg);
                }
                return record;
            });
        }

        /// <summary>
        /// Stops right after the header and skips the room and messages, which works because the
        /// header comes directly after the version.
        /// </summary>
        public GameRecordHeader DeserializeHeader(Stream stream)
        {
            return Read(stream, ReadHeader);
        }

        private static T Read<T>(Stream stream, Func<BinaryReader, T> read)
        {
            try
            {
                using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
                {
                    var head = reader.ReadBytes(magic.Length);
                    // ReadBytes returns fewer bytes at the end of the stream instead of throwing,
                    // so a file shorter than four bytes fails on the length test.
                    if (head.Length != magic.Length || Encoding.ASCII.GetString(head) != "GREC")
                    {
                        throw new BadFormatException("not a game record");
                    }
                    int ver = reader.ReadInt32();
                    if (ver != version)
                    {
                        throw new FormatNotSupportException("game record version " + ver);
                    }
                    return read(reader);
                }
            }
            catch (EndOfStreamException e)
            {
                // EndOfStreamException derives from IOException, so this catch must come before
                // the IOException one to keep its own message.
                throw new BadFormatException("game record cut short", e);
            }
            catch (IOException e)
            {
                throw new BadFormatException("game record unreadable", e);
            }
            catch (FormatException e)
            {
                // BinaryReader.ReadString throws FormatException when a string's length prefix is
                // malformed.
                throw new BadFormatException("bad string in game record", e);
            }
        }

        /// <summary>
        /// A count of 0 gives an empty list; a negative count is treated as a corrupt file.
        /// </summary>
        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0)
            {
                throw new BadFormatException("bad count in game record");
            }
            return count;
        }

        private static void WriteHeader(BinaryWriter writer, GameRecordHeader header)
        {
            writer.Write(header.ID ?? "");
            writer.Write(header.UserName ?? "");
            writer.Write(header.GameSign ?? "");
            writer.Write(header.ServerName ?? "");
            writer.Write(header.Multiply);
            writer.Write((int)header.RoomType);
            // Only the ticks are stored, so SaveTime reads back with DateTimeKind.Unspecified.
            writer.Write(header.SaveTime.Ticks);
            writer.Write(header.Score);
            writer.Write(header.IsBigWin);
            writer.Write(header.LikeCount);
            writer.Write(header.ILoveIt);
        }

        private static GameRecordHeader ReadHeader(BinaryReader reader)
        {
            var header = new GameRecordHeader();
            header.ID = reader.ReadString();
            header.UserName = reader.ReadString();
            header.GameSign = reader.ReadString();
            header.ServerName = reader.ReadString();
            header.Multiply = reader.ReadInt64();
            header.RoomType = (RoomType)reader.ReadInt32();
            long ticks = reader.ReadInt64();
            // new DateTime(long) throws ArgumentOutOfRangeException for ticks outside this range,
            // and Read does not map that exception. This check reports such ticks as a bad format
            // instead.
            if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                throw new BadFormatException("bad save time in game record");
            }
            header.SaveTime = new DateTime(ticks);
            header.Score = reader.ReadInt64();
            header.IsBigWin = reader.ReadBoolean();
            header.LikeCount = reader.ReadInt32();
            header.ILoveIt = reader.ReadBoolean();
            return header;
        }
    }
}
