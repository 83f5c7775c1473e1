namespace Components.Game.MatchThree.Events
{
	/// <summary>
	/// Shakes the level map (an explosion).
	/// </summary>
	public class LevelMapShakeEvent
	{
	}
}
