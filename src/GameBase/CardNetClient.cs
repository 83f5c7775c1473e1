using System;
using System.Collections.Generic;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// The game-server connection in messages: a message is a list of text fields (the first is
    /// the head, "&lt;sg_Xxx&gt;"). On the wire each message is a frame: a 4-byte big-endian length
    /// of the rest, a 2-byte big-endian field count, then per field a 4-byte big-endian byte length
    /// and the field's bytes in the communication encoding.
    /// Whatever host the game names, the connection goes to ServerHost (this machine unless a
    /// setting says otherwise).
    /// </summary>
    public class CardNetClient : INetIODelegate
    {
        /// <summary>
        /// The machine every game-server connection goes to; the GAME_SERVER_HOST environment
        /// variable sets it.
        /// </summary>
        public static string ServerHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1";

        private readonly INetIOBase m_netIO;
        private readonly List<byte> m_pending = new List<byte>();
        private INetIODelegate m_delegate;

        public CardNetClient()
            : this(new SysSocket.SocketNetIO())
        {
        }

        public CardNetClient(INetIOBase netIO)
        {
            m_netIO = netIO;
            m_netIO.setNetIODelegate(this);
        }

        public bool connected
        {
            get { return m_netIO.connected; }
        }

        public void setNetIODelegate(INetIODelegate ioDelegate)
        {
            m_delegate = ioDelegate;
        }

        public bool connect(string hostName, int port)
        {
            m_pending.Clear();
            return m_netIO.connect(ServerHost, port);
        }

        public void close()
        {
            m_netIO.close();
            m_pending.Clear();
        }

        public bool sendData(Encoding encoding, List<string> data)
        {
            if (!m_netIO.connected)
            {
                return false;
            }
            return m_netIO.sendData(encode(encoding, data));
        }

        /// <summary>
        /// Gives the next whole message received, stamped with the time it is taken; false when
        /// no whole message has arrived yet.
        /// </summary>
        public bool readData(Encoding encoding, out List<string> data, out long receivedTimeTicks)
        {
            data = null;
            receivedTimeTicks = 0;
            byte[] bytes = null;
            if (m_netIO.readData(ref bytes) && bytes != null)
            {
                m_pending.AddRange(bytes);
            }
            if (m_pending.Count < 4)
            {
                return false;
            }
            int length = readInt(m_pending, 0);
            if (m_pending.Count < 4 + length)
            {
                return false;
            }
            var frame = m_pending.GetRange(4, length).ToArray();
            m_pending.RemoveRange(0, 4 + length);
            data = decodeFields(encoding, frame);
            receivedTimeTicks = DateTime.Now.Ticks;
            return true;
        }

        public void didReceiveNetState(TNetStateInfo netStateInfo)
        {
            if (m_delegate != null)
            {
                m_delegate.didReceiveNetState(netStateInfo);
            }
        }

        /// <summary>
        /// One message as a whole frame, its length in front.
        /// </summary>
        public static byte[] encode(Encoding encoding, List<string> data)
        {
            var body = new List<byte>();
            body.Add((byte)(data.Count >> 8));
            body.Add((byte)data.Count);
            foreach (var field in data)
            {
                var bytes = encoding.GetBytes(field ?? string.Empty);
                writeInt(body, bytes.Length);
                body.AddRange(bytes);
            }
            var frame = new List<byte>(body.Count + 4);
            writeInt(frame, body.Count);
            frame.AddRange(body);
            return frame.ToArray();
        }

        /// <summary>
        /// The fields of a frame's body (the bytes after its length).
        /// </summary>
        public static List<string> decodeFields(Encoding encoding, byte[] frame)
        {
            int count = (frame[0] << 8) | frame[1];
            var fields = new List<string>(count);
            int offset = 2;
            for (int i = 0; i < count; ++i)
            {
                int length = (frame[offset] << 24) | (frame[offset + 1] << 16) | (frame[offset + 2] << 8) | frame[offset + 3];
                offset += 4;
                fields.Add(encoding.GetString(frame, offset, length));
                offset += length;
            }
            return fields;
        }

        private static void writeInt(List<byte> bytes, int value)
        {
            bytes.Add((byte)(value >> 24));
            bytes.Add((byte)(value >> 16));
            bytes.Add((byte)(value >> 8));
            bytes.Add((byte)value);
        }

        private static int readInt(List<byte> bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
