namespace Components.Game.MatchThree.Effect
{
	/// <summary>
	/// A skill effect published to the match-three view: its type and, for a time reduction, the
	/// seconds taken off.
	/// </summary>
	public class MatchThreeEffectData
	{
		public MatchThreeEffectType Type;
		public int ReduceTime;
	}
}
