/*
 * Opens a message-sender hyperlink by showing the friends chat entry view at the generic location;
 * none of the hyperlink's fields are read, and the same hyperlink is returned once the view call
 * finishes.
 */
using Components.GlobalScene;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using System.Threading.Tasks;

namespace Components.HyperlinkOpeners
{
    public class MessageSenderHyperlinkOpener : AHyperlinkOpener<MessageSenderHyperlink>
    {
        private FriendsViewCtrler _friendsViewCtrler;

        public MessageSenderHyperlinkOpener(
            FriendsViewCtrler friendsViewCtrler)
        {
            _friendsViewCtrler = friendsViewCtrler;
        }

        public override async Task<MessageSenderHyperlink> OpenAsync(MessageSenderHyperlink hyperlink)
        {
            _friendsViewCtrler.ShowChatEntryView(false, FriendChatEntryView.Location.Generic);
            await Task.CompletedTask;

            return hyperlink;
        }
    }
}
