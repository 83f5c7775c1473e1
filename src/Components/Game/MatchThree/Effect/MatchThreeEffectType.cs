namespace Components.Game.MatchThree.Effect
{
	/// <summary>
	/// The skill effects a match-three board can be given.
	/// </summary>
	public enum MatchThreeEffectType
	{
		MatchThreeEffectExplosionAll = 1,
		MatchThreeEffectExplosionLine = 2,
		MatchThreeEffectReduceTime = 3,
	}
}
