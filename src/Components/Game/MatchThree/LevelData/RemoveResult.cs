namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// Blocks removed by a match: the removed blocks, the blocks the matches started from, the score
	/// after the removal and the map without the removed blocks.
	/// </summary>
	public class RemoveResult
	{
		public Block[] RemovedBlocks;
		public Block[] MatchSeeds;
		public GameScore GameScore;
		public LevelMap MapAfterRemoved;
	}
}
