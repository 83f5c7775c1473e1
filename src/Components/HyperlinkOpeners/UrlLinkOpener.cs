/*
 * Opens a URL link through BrowserHelper, passing an empty title when the link has no text, and
 * returns the link at once.
 */
using System.Threading.Tasks;
using Components.Browser;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;


namespace Components.HyperlinkOpeners
{
	public class UrlLinkOpener : AHyperlinkOpener<UrlHyperlink>
	{
		public override Task<UrlHyperlink> OpenAsync(UrlHyperlink hyperlink)
		{
			BrowserHelper.OpenURL(hyperlink.url, hyperlink.text ?? "", "返回游戏");
            return Task.FromResult(hyperlink);
		}
	}
}
