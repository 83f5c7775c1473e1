namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A round ends; its score is final.
	/// </summary>
	public class GameOver
	{
	}
}
