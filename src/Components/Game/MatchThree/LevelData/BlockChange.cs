namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A block moving from one cell (From) to another (To).
	/// </summary>
	public class BlockChange
	{
		public Block From;
		public Block To;
	}
}
