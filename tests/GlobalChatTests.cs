// Tests for the chat (src/Components/Chat, and the chat entry the message sender
// link opens).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Chat;
using Components.GlobalScene;
using Components.HyperlinkOpeners;
using GameBase;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.PubSub;
using Xunit;

public class GlobalChatTests
{
    /// <summary>
    /// Stands in for the team chat list: it is only registered on the queue, and its private
    /// didReceiveChatList is reached through the queue, never called here.
    /// </summary>
    class ChatListView
    {
        public readonly List<ChatListModel> Models = new List<ChatListModel>();

        void didReceiveChatList(ChatListModel model, long receiveTimeTicks)
        {
            Models.Add(model);
        }
    }

    [Fact]
    public void TeamChatFromTheServerReachesTheChatListAndIsResentFromHistoryOnReopen()
    {
        // As TeamChatController wires it: no view delegate, the team hall queue in between.
        var queue = new EventQueue();
        var view = new ChatListView();
        queue.Register(view);
        var model = new ChatModelController { ModelQueue = queue };

        queue.PushMsg(CommHelper.Parse(typeof(Responses.ConsortiaChat),
            new List<string> { "<sh_Consortia_Chat>", "alice", "", "hello team", "0" }, 0));
        // Pushed messages reach registered views only when Update runs, so without it view.Models
        // would stay empty.
        queue.Update();

        // The single server message yields a single model holding a single chat, with sender,
        // content and team chat type read from the parsed fields.
        var chat = Assert.Single(Assert.Single(view.Models).Chats);
        Assert.Equal("alice", chat.m_SrcName);
        Assert.Equal("hello team", chat.m_Content);
        Assert.Equal(TChatType.ctConsortia, chat.m_Type);

        // Reopening the view resends the history as a second model flagged Reset; the next Update
        // delivers it.
        model.InitChatView(true, false);
        queue.Update();
        Assert.True(view.Models[1].Reset);
        Assert.Equal("hello team", Assert.Single(view.Models[1].Chats).m_Content);
    }

    [Fact]
    public void RoomChatIsReadAfterTheRoomName()
    {
        // The field after the header is the room name, so "bob" is read as the sender and "carol"
        // as the receiver.
        var msg = CommHelper.Parse<Responses.ChatInRoom>(
            new List<string> { "<sg_Chat>", "room-1", "bob", "carol", "gg", "1" }, 42);

        Assert.Equal("bob", msg.info.m_SrcName);
        Assert.Equal("carol", msg.info.m_DestName);
        Assert.Equal("gg", msg.info.m_Content);
        Assert.Equal(TChatType.ctSystem, msg.info.m_Type);
        Assert.Equal("<sg_Chat>", CommHelper.FetchHeader<Responses.ChatInRoom>());
    }

    /// <summary>
    /// Records each chat entry model the pub/sub hands it; the untyped HandleTopic casts and
    /// forwards to the typed one, and GetSupportTopics names the one topic type it takes.
    /// </summary>
    class ChatEntry : ISubscriber<FriendChatEntryView.Model>
    {
        public readonly List<FriendChatEntryView.Model> Models = new List<FriendChatEntryView.Model>();

        public Task HandleTopic(FriendChatEntryView.Model topic)
        {
            Models.Add(topic);
            return Task.CompletedTask;
        }

        public Task HandleTopic(object topic) => HandleTopic((FriendChatEntryView.Model) topic);

        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(FriendChatEntryView.Model);
        }
    }

    [Fact]
    public async Task AMessageSenderLinkOpensTheChatEntryAtItsGenericPlace()
    {
        var pub = new PubSub();
        var entry = new ChatEntry();
        pub.Subscribe(entry);
        var scene = new QueuedModelingViewController(pub);
        // The scene is marked as loaded before any opener uses it as the friends controller's
        // parent.
        scene.ViewLoadFinish();
        var opener = new MessageSenderHyperlinkOpener(new FriendsViewCtrler { parent = scene });

        var link = new MessageSenderHyperlink();
        // OpenAsync completes with the very link it was given.
        Assert.Same(link, await opener.OpenAsync(link));

        // Opening the link publishes exactly one entry model, shown at the generic place and
        // without animation.
        var model = Assert.Single(entry.Models);
        Assert.True(model.isShow);
        Assert.Equal(FriendChatEntryView.Location.Generic, model.locationType);
        Assert.False(model.isPlayAnim);
    }
}
