/*
 * Opens a text link by publishing a TextHyperlinkView model with the link's text, and returns the
 * link once the publish completes.
 */
using System.Threading.Tasks;
using Components.Prop;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.PubSub;


namespace Components.HyperlinkOpeners
{
	public class TextHyperlinkOpener : AHyperlinkOpener<TextHyperlink>
	{
		private readonly IPub _viewOpener;

		public TextHyperlinkOpener(IPub viewOpener)
		{
			_viewOpener = viewOpener;
		}

		public override async Task<TextHyperlink> OpenAsync(TextHyperlink hyperlink)
		{
			await _viewOpener.Publish(new TextHyperlinkView.Model(hyperlink.text));
			return hyperlink;
		}
	}
}
