namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A round starts.
	/// </summary>
	public class GameStart
	{
	}
}
