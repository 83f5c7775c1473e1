using System.Collections.Generic;
using GameBase;

namespace Components.Chat
{
    /// <summary>
    /// What the chat list view shows. Reset clears the list first; Chats are then appended in
    /// order (none when only clearing).
    /// </summary>
    [EventQueueMessage("", "game", Channel = "chat")]
    public class ChatListModel
    {
        public bool Reset;
        public List<TChatInfo> Chats = new List<TChatInfo>();
    }
}
