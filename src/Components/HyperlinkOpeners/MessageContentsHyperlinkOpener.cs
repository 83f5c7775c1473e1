/*
 * Opens a message-contents hyperlink by handing its sender and text to
 * PropLetterCtrler.ReceiveLetter, then returns the same hyperlink; the await only completes an
 * already finished task, so the call finishes synchronously.
 */
using Components.GlobalScene;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using System.Threading.Tasks;

namespace Components.HyperlinkOpeners
{
    public class MessageContentsHyperlinkOpener : AHyperlinkOpener<MessageContentsHyperlink>
    {
        private PropLetterCtrler _letterCtrler;

        public MessageContentsHyperlinkOpener(
            PropLetterCtrler letterCtrler)
        {
            _letterCtrler = letterCtrler;
        }

        public override async Task<MessageContentsHyperlink> OpenAsync(MessageContentsHyperlink hyperlink)
        {
            _letterCtrler.ReceiveLetter(hyperlink.senderUser, hyperlink.textContent);
            await Task.CompletedTask;

            return hyperlink;
        }
    }
}
