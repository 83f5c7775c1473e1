namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// The round's score and the points the last removal added.
	/// </summary>
	public class GameScore
	{
		public int Scores;
		public int LastAddScore;
	}
}
