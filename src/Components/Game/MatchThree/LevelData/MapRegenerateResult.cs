namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// The map refilled after a removal: the blocks that dropped, the new blocks and the full map.
	/// </summary>
	public class MapRegenerateResult
	{
		public BlockChange[] ExistedBlockChanges;
		public BlockChange[] NewBlockChanges;
		public LevelMap LevelMap;
	}
}
