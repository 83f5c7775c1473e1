using UnityEngine;

namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// A cell of the level map's floor (x column, y row).
	/// </summary>
	public class Floor
	{
		public Vector2Int Coordinate;
	}
}
