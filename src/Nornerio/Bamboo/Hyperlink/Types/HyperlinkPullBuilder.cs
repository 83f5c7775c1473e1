/*
 * Builds a new array of keywords on each call. It lists hyperlink/type, which ParseEdn dispatches
 * on, and the field keys that the hyperlink classes bind through CommField, such as prop/id for
 * PropHyperlink and region/id and user/avatar-gender for AudioHyperlink.
 */
using Nornerio.Bamboo.Prop.Data;

namespace Nornerio.Bamboo.Hyperlink.Types
{
	public static class HyperlinkPullBuilder
	{
		public static Robertluo.Edn[] BuildEdnPullContent()
		{
			return new[]
			{
				EdnHelper.ParseKw("hyperlink/type"),
				EdnHelper.ParseKw("hyperlink/audio"),
				EdnHelper.ParseKw("hyperlink/text"),
				EdnHelper.ParseKw("hyperlink/url"),
				EdnHelper.ParseKw("user/avatar-gender"),
				EdnHelper.ParseKw("game/type"),
				EdnHelper.ParseKw("server/name"),
				EdnHelper.ParseKw("prop/id"),
				EdnHelper.ParseKw("seed/id"),
				EdnHelper.ParseKw("user/name"),
				EdnHelper.ParseKw("type/name"),
				EdnHelper.ParseKw("reward/type"),
				EdnHelper.ParseKw("game-skill/type"),
				EdnHelper.ParseKw("match-three-effect/reduce-time"),
				EdnHelper.ParseKw("message/content-text"),
				EdnHelper.ParseKw("message/sender-user"),
				EdnHelper.ParseKw("record/record-code"),
				EdnHelper.ParseKw("region/id")
				
			};
		}
	}
}
