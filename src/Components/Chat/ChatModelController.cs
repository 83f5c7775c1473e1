using System.Collections.Generic;
using Common;
using GameBase;

namespace Components.Chat
{
    /// <summary>
    /// Model of the team chat: keeps every hall and team chat received since it was made (the
    /// history survives reconnects while the controller lives) and hands each new one to the chat
    /// list view.
    /// </summary>
    public class ChatModelController : GameModelControllerBase
    {
        private readonly List<TChatInfo> m_history = new List<TChatInfo>();

        private void didReceiveChat(Responses.ConsortiaChat msg, long ticks)
        {
            AddChat(msg.info);
        }

        private void didReceiveChat(Responses.ChatInHall msg, long ticks)
        {
            AddChat(msg.info);
        }

        private void AddChat(TChatInfo info)
        {
            m_history.Add(info);
            SafePush(new ChatListModel { Chats = new List<TChatInfo> { info } });
        }

        /// <summary>
        /// Rebuilds the chat list view: clears it, then with sendHistory fills it with the history.
        /// </summary>
        public void InitChatView(bool sendHistory, bool isBlocking)
        {
            var model = new ChatListModel { Reset = true };
            if (sendHistory)
            {
                model.Chats.AddRange(m_history);
            }
            SafePush(model, isBlocking);
        }
    }
}
