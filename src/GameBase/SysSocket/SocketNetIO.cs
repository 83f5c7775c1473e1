/*
 * Splits the work between a background thread, which connects and blocks in Read, and the game's
 * thread, which sends, polls readData and gets state changes through the delegate. Everything the
 * two threads share sits behind m_lock: the received bytes, the queued states, the client and
 * stream, and m_generation. Each connect and close bumps the generation. A thread started for an
 * older generation finds the mismatch and drops its bytes and states, so an old connection never
 * leaks into a new one.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using GameBase;

namespace SysSocket
{
    /// <summary>
    /// The TCP connection of a CardNetClient. A background thread connects and reads; the bytes
    /// and state changes it gets wait here until the game's thread takes them (readData and
    /// processState), so the game sees them in frame order.
    /// </summary>
    public class SocketNetIO : INetIOBase
    {
        private readonly object m_lock = new object();
        private readonly List<byte> m_received = new List<byte>();
        private readonly Queue<TNetStateInfo> m_states = new Queue<TNetStateInfo>();
        private TcpClient m_tcp;
        private NetworkStream m_stream;
        private INetIODelegate m_delegate;
        /// <summary>
        /// Number of the current connection attempt; only the thread carrying this value may store
        /// its client or queue data.
        /// </summary>
        private int m_generation;

        public bool connected
        {
            get { lock (m_lock) { return m_stream != null; } }
        }

        public bool canRead
        {
            get { lock (m_lock) { return m_received.Count > 0; } }
        }

        public void setNetIODelegate(INetIODelegate ioDelegate)
        {
            m_delegate = ioDelegate;
        }

        public bool connect(string hostName, int port)
        {
            // Closing first ends any earlier connection and its thread before the new attempt
            // starts.
            close();
            int generation;
            lock (m_lock)
            {
                generation = ++m_generation;
            }
            var thread = new System.Threading.Thread(() => run(hostName, port, generation));
            thread.IsBackground = true;
            thread.Start();
            // Success here only means the thread started. The outcome arrives later, through
            // readData, as nsConnected or an error state.
            return true;
        }

        private void run(string hostName, int port, int generation)
        {
            var tcp = new TcpClient();
            try
            {
                tcp.Connect(hostName, port);
                lock (m_lock)
                {
                    // A close or a newer connect ran while Connect was blocked, so this client
                    // belongs to no attempt and is closed.
                    if (generation != m_generation)
                    {
                        tcp.Close();
                        return;
                    }
                    m_tcp = tcp;
                    m_stream = tcp.GetStream();
                }
                pushState(TNetState.nsConnected, string.Empty, generation);

                var buffer = new byte[8192];
                NetworkStream stream = tcp.GetStream();
                while (true)
                {
                    int n = stream.Read(buffer, 0, buffer.Length);
                    // Read returning zero means the remote side ended the connection.
                    if (n <= 0)
                    {
                        pushState(TNetState.nsDisConnected, "connection closed", generation);
                        break;
                    }
                    lock (m_lock)
                    {
                        if (generation != m_generation)
                        {
                            break;
                        }
                        for (int i = 0; i < n; ++i)
                        {
                            m_received.Add(buffer[i]);
                        }
                    }
                }
            }
            catch (SocketException e)
            {
                pushState(TNetState.nsNetErr, e.Message, generation);
            }
            catch (System.IO.IOException e)
            {
                // Closing the client during a blocked Read can end up here or in the
                // ObjectDisposedException branch. Either way nothing reaches the game, since close
                // already bumped the generation.
                pushState(TNetState.nsReadError, e.Message, generation);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void pushState(TNetState state, string info, int generation)
        {
            lock (m_lock)
            {
                if (generation == m_generation)
                {
                    m_states.Enqueue(new TNetStateInfo() { state = state, info = info });
                }
            }
        }

        public bool sendData(byte[] data)
        {
            NetworkStream stream;
            lock (m_lock)
            {
                stream = m_stream;
            }
            if (stream == null)
            {
                return false;
            }
            try
            {
                // Writes on the calling thread and blocks until the stream takes the bytes.
                stream.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception e)
            {
                pushState(TNetState.nsWriteError, e.Message, m_generation);
                return false;
            }
        }

        /// <summary>
        /// Gives every byte received so far and hands the waiting state changes to the delegate.
        /// </summary>
        public bool readData(ref byte[] data)
        {
            // States go to the delegate before bytes are returned, so a disconnect is seen before
            // that frame's data.
            deliverStates();
            lock (m_lock)
            {
                if (m_received.Count == 0)
                {
                    return false;
                }
                // All buffered bytes come back as one array that replaces data; when the method
                // returns false, data is untouched.
                data = m_received.ToArray();
                m_received.Clear();
                return true;
            }
        }

        private void deliverStates()
        {
            while (true)
            {
                TNetStateInfo info;
                lock (m_lock)
                {
                    if (m_states.Count == 0)
                    {
                        return;
                    }
                    info = m_states.Dequeue();
                    if (info.state != TNetState.nsConnected)
                    {
                        // Any state but nsConnected ends the stream here. From the moment the game
                        // sees that state, connected is false and sendData refuses.
                        m_stream = null;
                    }
                }
                // Called outside the lock, so the reading thread can keep storing bytes while the
                // delegate runs.
                processState(info);
            }
        }

        public void processState(TNetStateInfo netStateInfo)
        {
            if (m_delegate != null)
            {
                m_delegate.didReceiveNetState(netStateInfo);
            }
        }

        public void close()
        {
            TcpClient tcp;
            lock (m_lock)
            {
                ++m_generation;
                tcp = m_tcp;
                m_tcp = null;
                m_stream = null;
                // Bytes and states not yet taken are discarded, so nothing from the closed
                // connection reaches the delegate.
                m_received.Clear();
                m_states.Clear();
            }
            if (tcp != null)
            {
                // Closed outside the lock; closing the client makes the thread's blocked Read fail
                // and end.
                tcp.Close();
            }
        }
    }
}
