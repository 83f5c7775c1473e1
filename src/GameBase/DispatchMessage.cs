/*
 * Buffers incoming server messages and hands them out one at a time under blocking rules.
 * readMessageFromNetwork drains the CardNetClient into a cache list. dispatchMessage then takes
 * the first cached message whose id is allowed through and calls the handler registered for that
 * id, or forwards it to the event dispatcher when there is none. Registration ties each id to a
 * channel. Per-channel block counts and a global super-block count hold messages in the cache
 * until those counts return to zero.
 */
using System.Collections.Generic;
using System.Text;
using GameBase.EngineImport;

namespace GameBase
{
    public class DispatchMessage
    {
        /// <summary>
        /// Raised for every non-empty message as soon as it is read from the network, before any
        /// blocking check, so listeners also see messages that stay cached.
        /// </summary>
        public delegate void MessageReceiver(List<string> data, long receiveTimeTicks);
        public event MessageReceiver OnNewMessageReceived;

        /// <summary>
        /// Ids are grouped by channel so a whole group can be held back with RetainBlockCount;
        /// chDefault is used when registration names no channel.
        /// </summary>
        public enum TChannel
        {
            chDefault,
            ch1,
            ch2,
            ch3,
            ch4,
            ch5,
        }

        public delegate void TMessageProc(List<string> strList, long receivedTimeTicks);

        public struct TDispatchData
        {
            public List<string> data;
            public long receivedTimeTicks;
        }

        /// <summary>
        /// A message passes only when the super-block count is zero and its id has no channel, its
        /// channel has no counter, or the counter is exactly zero. Example: ch1 retained twice and
        /// released once has count 1, so its messages wait in the cache.
        /// </summary>
        private bool getIsCanDispatchMsg(string messageID)
        {
            if (m_SuperBlockCount > 0)
            {
                return false;
            }
            if (m_MessageChannelMap.ContainsKey(messageID))
            {
                var channel = m_MessageChannelMap[messageID];
                return (!m_ChannelType.ContainsKey(channel)) || (m_ChannelType[channel] == 0);
            }
            return true;
        }

        private bool getIsCanReadMsgFromCache(bool isNeedNetwork)
        {
            // When isNeedNetwork is true, a network client must be set; the cache is not read at
            // all while any super block is held.
            return (m_SuperBlockCount == 0 && (!isNeedNetwork || m_CardGameNetClient != null));
        }
        private bool readMessageFromCache(bool isNeedNetwork, out List<string> strList, out long msgReceivedTimeTicks)
        {
            strList = null;
            msgReceivedTimeTicks = 0;
            // Scanning from the front keeps arrival order among dispatchable messages. A blocked
            // message is skipped rather than waited for, so later messages on open channels
            // overtake it. Every cached list must be non-empty, because element 0 is read as the
            // message id.
            for (int i = 0; getIsCanReadMsgFromCache(isNeedNetwork) && i < m_DataList.Count; ++i)
            {
                TDispatchData msgData = m_DataList[i];
                string msgID = msgData.data[0];
                if (getIsCanDispatchMsg(msgID))
                {
                    strList = msgData.data;
                    msgReceivedTimeTicks = msgData.receivedTimeTicks;
                    m_DataList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        private void readMessageFromNetwork()
        {
            List<string> strList;
            long receivedTimeTicks;
            // Drains everything the client has ready; the loop ends when readData returns false.
            while (m_CardGameNetClient != null && m_CardGameNetClient.readData(CommunicationEncoding, out strList, out receivedTimeTicks))
            {
                // Empty lists are dropped and never cached or announced.
                if (strList.Count > 0)
                {
                    var msgData = new TDispatchData() { data = strList, receivedTimeTicks = receivedTimeTicks };
                    m_DataList.Add(msgData);
                    UnityImport.printStringList("ReceivedMsg:", strList, receivedTimeTicks);

                    if (OnNewMessageReceived != null)
                        OnNewMessageReceived(strList, receivedTimeTicks);
                }
            }
        }

        public void setNetIO(CardNetClient netClient)
        {
            m_CardGameNetClient = netClient;
        }

        /// <summary>
        /// While the super-block count is above zero, nothing from any channel is dispatched; each
        /// retain needs a matching release.
        /// </summary>
        public void retainSuperBlockCount()
        {
            m_SuperBlockCount++;
            TextLog.writeLine(TLogType.ltAssert, "retainSuperBlockCount: " + m_SuperBlockCount.ToString());
        }

        public void releaseSuperBlockCount()
        {
            m_SuperBlockCount--;
            TextLog.writeLine(TLogType.ltAssert, "releaseSuperBlockCount: " + m_SuperBlockCount.ToString());
        }

        public void RetainBlockCount(TChannel channel)
        {
            // A channel not yet known starts from 0, so the first retain gives 1.
            m_ChannelType[channel] = (m_ChannelType.ContainsKey(channel) ? m_ChannelType[channel] : 0) + 1;
            TextLog.writeLineWithParams(TLogType.ltAssert, "RetainBlockCount: {0}, {1}", channel, m_ChannelType[channel]);
        }

        public void ReleaseBlockCount(TChannel channel)
        {
            int blockCount = 0;

            // Releasing an unknown channel changes nothing and logs 0.
            if (m_ChannelType.ContainsKey(channel))
            {
                m_ChannelType[channel] = m_ChannelType[channel] - 1;
                blockCount = m_ChannelType[channel];
            }
            TextLog.writeLineWithParams(TLogType.ltAssert, "ReleaseBlockCount: {0}, {1}", channel, blockCount);
        }

        public bool registerMsgProc(string messageID, TMessageProc msgProc, TChannel channel = TChannel.chDefault)
        {
            // Registering an id again replaces both its handler and its channel; an existing block
            // count for that channel is kept, not reset.
            m_MessageChannelMap[messageID] = channel;
            if (!m_ChannelType.ContainsKey(channel))
            {
                m_ChannelType[channel] = 0;
            }
            m_MsgProcDictionary[messageID] = msgProc;
            return true;
        }
        /// <summary>
        /// Returns true only when a handler was removed; the channel mapping is dropped either way.
        /// </summary>
        public bool removeMsgProc(string messageID)
        {
            if (m_MessageChannelMap.ContainsKey(messageID))
            {
                m_MessageChannelMap.Remove(messageID);
            }
            if (m_MsgProcDictionary.ContainsKey(messageID))
            {
                m_MsgProcDictionary.Remove(messageID);
                return true;
            }
            return false;
        }

        // 如果isNeedNetwork为True，则在获取信息之前尽可能地从网络读取信息.否则尽可从已经缓存的信息中读取.
        // 在dispatch的过程中如果有需要通过网络读取，则总是不管参数设定.
        public bool dispatchMessage(bool isNeedNetwork, out List<string> data)
        {
            data = null;
            if (isNeedNetwork)
            {
                readMessageFromNetwork();
            }

            long msgReceivedTimeTicks;
            // At most one message is taken per call, so callers loop until false to empty the
            // cache.
            if (readMessageFromCache(isNeedNetwork, out data, out msgReceivedTimeTicks))
            {
                string msgID = data[0];
                UnityImport.printStringList("toDisposeMsg:", data, msgReceivedTimeTicks);
                //如果通过代码注册的消息处理器接受消息.
                if (m_MsgProcDictionary.ContainsKey(msgID))
                {
                    var msgProc = m_MsgProcDictionary[msgID];
                    // A null handler still uses up the message: it was already removed from the
                    // cache and true is returned.
                    if (msgProc != null)
                        msgProc(data, msgReceivedTimeTicks);
                }
                //否则依旧派发出来.
                else
                {
                    // Messages without a handler are wrapped in a CommMsg and pushed to the event
                    // dispatcher under this key.
                    EventDispatcher.Instance.PushMsg("EQ_Msg_Parser", new CommMsg() { data = data });
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends to the cache without reading the network or raising OnNewMessageReceived; data
        /// must be non-empty for the later id lookup.
        /// </summary>
        public void pushMessage(List<string> data, long timeTicks)
        {
            var msgData = new TDispatchData() { data = data, receivedTimeTicks = timeTicks };
            m_DataList.Add(msgData);
        }

        /// <summary>
        /// Returns the cache list itself, not a copy, so enumerating it while messages are pushed
        /// or dispatched throws.
        /// </summary>
        public IEnumerable<TDispatchData> getCachedMessage()
        {
            return m_DataList;
        }
        /// <summary>
        /// Only registrations and channel counts are dropped; cached messages, the super-block
        /// count and the network client remain, and formerly handled ids now go to the event
        /// dispatcher.
        /// </summary>
        public void clear()
        {
            m_MsgProcDictionary.Clear();
            m_ChannelType.Clear();
            m_MessageChannelMap.Clear();
        }

        /// <summary>
        /// Removes the channel's block count and every id registered to it; those ids then count as
        /// unregistered, so they dispatch freely to the event dispatcher.
        /// </summary>
        public void clear(TChannel channel)
        {
            m_ChannelType.Remove(channel);
            var removeMsgList = new List<string>();
            foreach (var kv in m_MessageChannelMap)
            {
                if (kv.Value == channel)
                {
                    removeMsgList.Add(kv.Key);
                }
            }

            // Ids are collected first because a dictionary cannot be changed while foreach
            // enumerates it.
            foreach (var msgId in removeMsgList)
            {
                m_MsgProcDictionary.Remove(msgId);
                m_MessageChannelMap.Remove(msgId);
            }
        }

        #region Interface and inner objects

        public Encoding CommunicationEncoding
        {
            get
            {
                // Setting null falls back to the platform default from SysImport.
                if (m_CustomEncoding != null)
                    return m_CustomEncoding;
                return SysImport.getCommunicationEncoding();
            }
            set
            {
                m_CustomEncoding = value;
            }
        }
        #endregion

        private Dictionary<string, TMessageProc> m_MsgProcDictionary = new Dictionary<string, TMessageProc>();
        //记录每个Channel当前block计数.
        private Dictionary<TChannel, int> m_ChannelType = new Dictionary<TChannel, int>();
        //记录每个msgid对应的Channel.	
        private Dictionary<string, TChannel> m_MessageChannelMap = new Dictionary<string, TChannel>();
        /// <summary>
        /// Received messages awaiting dispatch, in arrival order; each entry's data[0] is the
        /// message id.
        /// </summary>
        private List<TDispatchData> m_DataList = new List<TDispatchData>();


        private Encoding m_CustomEncoding;
        private CardNetClient m_CardGameNetClient;
        private int m_SuperBlockCount;
    }

}
