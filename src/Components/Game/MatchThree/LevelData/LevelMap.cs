using UnityEngine;

namespace Components.Game.MatchThree.LevelData
{
	/// <summary>
	/// The level's map: floor cells and blocks, both as rows (y) of columns (x). A block cell is null
	/// where there is no block.
	/// </summary>
	public class LevelMap
	{
		public Floor[][] Floors = new Floor[0][];
		public Block[][] Blocks = new Block[0][];

		/// <summary>
		/// Columns (x) and rows (y) of the floor.
		/// </summary>
		public Vector2Int GetSize()
		{
			int rows = Floors.Length;
			int columns = rows > 0 ? Floors[0].Length : 0;
			return new Vector2Int(columns, rows);
		}
	}
}
