using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;


namespace Components.HyperlinkOpeners
{
	/// <summary>
	/// Data for a link that opens the server list, filtered by game type.
	/// </summary>
	public class ServerListHyperlink : IHyperlink
	{
		/// <summary>
		/// Filled from the "game/type" field of the link data.
		/// </summary>
		[CommField("game/type")]
		public ServerGameType GameType;
	}
}
