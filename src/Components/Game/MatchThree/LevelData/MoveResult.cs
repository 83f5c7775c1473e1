namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A swap of two blocks: the dragged block's move, the other block's move and the map after it.
	/// </summary>
	public class MoveResult
	{
		public BlockChange SourceMove;
		public BlockChange TargetMove;
		public LevelMap ResultMap;
	}
}
