using UnityEngine;

namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A piece on the level map, at its cell (x column, y row).
	/// </summary>
	public class Block
	{
		public Vector2Int Coordinate;
	}
}
