/*
 * Lays out the four tile walls around the table and fills them for a round. CreateWallsCo stores
 * the total tile count and splits it between the long and short sides. It then positions and
 * rotates the walls and starts all four build coroutines at once, beginning from a given wind.
 * After every wall reports completion, it measures the gap between the first tiles of opposite
 * walls and passes that gap to the discard area as its bounds.
 */
using System.Collections;
using UnityEngine;

namespace Mahjong
{
	public class Walls : MonoBehaviour
	{
		public float SideMargin = 0.03f;
		public float TileCreateInterval = 0.01f;
		public float TileCreateDuration = 0.02f;

		[SerializeField] TileWall[] _walls = new TileWall[4];	//东南西北

		/// <summary>
		/// Indexes by the enum's number, so the first four wind values must match the array order
		/// the positions and rotations assume.
		/// </summary>
		public TileWall this[WindDirection wind]
		{
			get
			{
				return _walls[(int)wind];
			}
		}

		[Header("长方形牌墙区域设置")]
		/// <summary>
		/// 指定牌墙区域用长方形
		/// （解决牌墙区域是方形，16张牌导致区域小，牌会在边界以外的问题）
		/// </summary>
		public bool UseRectangleWallArea = true;

		/// <summary>
		/// 长短比
		/// (长边区域用来放置牌数量 ＝ 短边区域牌数 * 长短比)
		/// </summary>
		public float LongShortRatio = 1.25f;

		/// <summary>
		/// 按长短比计算出的牌墙
		/// （长边的区域摆的牌多）
		/// </summary>
		/// <returns>返回数组：[0]  长边区域的牌数    [1]  短边区域的牌数</returns>
		int[] CalcPrettyTileCountOfWalls()
		{
			int longSideTileCount = 0;
			int shortSideTileCount = 0;

			var totalTiles = TileManager.Instance.TotalTileCount;
			// Example with 136 tiles and ratio 1.25: short side = 136 / 4.5 = 30.2, rounded up to
			// even gives 32; long side = (136 - 64) / 2 = 36.
			if (UseRectangleWallArea)
			{
				//分配给短边区域牌数：
				// a = c / (2 + 2 * r)   =>   TotalTiles / ( 2 + 2 * LongShortRatio )
				shortSideTileCount = CeilToEvenInt(totalTiles / (2f * (1f + LongShortRatio)));

				//分配个长边区域
				longSideTileCount = CeilToEvenInt((totalTiles - shortSideTileCount * 2) * 0.5f);
			}
			else
			{
				//按正方形区域分配
				longSideTileCount = CeilToEvenInt(totalTiles / 4f);
				// With 136 tiles, long = 34 and short = (136 - 68) / 2 = 34.
				shortSideTileCount = CeilToEvenInt((totalTiles - longSideTileCount * 2) * 0.5f);
			}

			return new int[] { longSideTileCount, shortSideTileCount };
		}

		int CeilToEvenInt(float num)
		{
			// Rounds up to the next even number so every side holds whole stacks of two. For
			// example, 30.2 gives 32 and 36 stays 36.
			return Mathf.CeilToInt(num * 0.5f) * 2;
		}

		void SetWallPositions(int[] wallsTileCount)
		{
			var tileSize = TileManager.Instance.TileSize;

			if (UseRectangleWallArea)
				SetRectangleWallPositions(wallsTileCount, tileSize);
			else
				SetSquareWallPositions(wallsTileCount, tileSize);

			// Each wall turns another 90 degrees about the vertical axis, in the same array order
			// as the positions, so each wall runs from its corner toward the next.
			this._walls[0].transform.localEulerAngles = new Vector3(0, 0, 0f);
			this._walls[1].transform.localEulerAngles = new Vector3(0, -90, 0);
			this._walls[2].transform.localEulerAngles = new Vector3(0, 180, 0);
			this._walls[3].transform.localEulerAngles = new Vector3(0, 90, 0);
		}

		void SetSquareWallPositions(int[] wallsTileCount, Vector3 tileSize)
		{
			var maxNum = Mathf.Max(wallsTileCount[0], wallsTileCount[1]);
			var hHalfWidth = CalcHalfWallWidth(maxNum, tileSize.x);

			var offset = tileSize.y * 0.5f;
			// The square layout uses the larger count for all sides. offset shifts each wall by
			// half the tile's y size from its corner.
			_walls[0].transform.localPosition = new Vector3(-hHalfWidth + offset, 0, -(hHalfWidth + SideMargin));
			_walls[1].transform.localPosition = new Vector3(hHalfWidth + SideMargin, 0, -hHalfWidth + offset);
			_walls[2].transform.localPosition = new Vector3(hHalfWidth - offset, 0, hHalfWidth + SideMargin);
			_walls[3].transform.localPosition = new Vector3(-(hHalfWidth + SideMargin), 0, hHalfWidth - offset);
		}

		void SetRectangleWallPositions(int[] wallsTileCount, Vector3 tileSize)
		{
			var p = CalcHalfWallWidth(wallsTileCount[0], tileSize.x);	//俯视时长的两边
			var q = CalcHalfWallWidth(wallsTileCount[1], tileSize.x);	//俯视时短的两边
			var offset = tileSize.y * 0.5f;

			// Even-index walls start at a corner and span 2p along x with the long-side count.
			// Odd-index walls span 2q along z with the short-side count.
			_walls[0].transform.localPosition = new Vector3(-p, 0, -q + offset);
			_walls[1].transform.localPosition = new Vector3(p + offset, 0, -q);
			_walls[2].transform.localPosition = new Vector3(p, 0, q - offset);
			_walls[3].transform.localPosition = new Vector3(-p - offset, 0, q);
		}

		/// <summary>
		/// 计算指定牌数的牌墙，从中心点到边界的距离
		/// 即半个牌墙长度
		/// </summary>
		/// <param name="wallTileCount">牌墙牌数</param>
		/// <param name="tileWidth">牌宽度</param>
		float CalcHalfWallWidth(int wallTileCount, float tileWidth)
		{
			// A stack of two takes one tile width, so half the wall length is count / 2 stacks
			// times width / 2. For example, 36 tiles of width 0.03 give 0.27.
			return wallTileCount * 0.5f * tileWidth * 0.5f;
		}

		public IEnumerator CreateWallsCo(int count, WindDirection startDir, bool isAnim)
		{
			this.Clear();

			TileManager.Instance.TotalTileCount = count;

			var wallsTileCount = CalcPrettyTileCountOfWalls();

			SetWallPositions(wallsTileCount);

			var wallIndex = (int)startDir;
			int completeCount = 0;
			for (int i = 0; i < 4; i++)
			{
				// Mathf.Repeat wraps the index, so starting at 2 visits 2, 3, 0 and 1.
				var index = (int)Mathf.Repeat(wallIndex + i, 4f);
				var wall = this[(WindDirection)index];
				// Even indices take the long-side count and odd ones the short. The count still
				// remaining caps each wall, so the walls filled last get fewer tiles when the
				// total runs out.
				wall.initTileCount = Mathf.Min(wallsTileCount[index % 2], count);

				// The counter is raised before the build starts. A non-animated build finishes and
				// calls back inside StartCoroutine, which brings the counter straight back down.
				completeCount++;
				StartCoroutine(wall.CreateWallCo(isAnim, TileCreateInterval, TileCreateDuration, delegate
				{
					completeCount--;
				}));

				count -= wall.initTileCount;
			}
			while (completeCount > 0)
			{
				yield return null;
			}

			// This runs only after every wall reports done, so the first tiles exist to be
			// measured.
			TileManager.Instance.Discards.SetBounds(CalculateDiscardBounds());
		}

		Vector2 CalculateDiscardBounds()
		{
			var south = this[WindDirection.South].GetTile(0);
			var north = this[WindDirection.North].GetTile(0);
			var east = this[WindDirection.East].GetTile(0);
			var west = this[WindDirection.West].GetTile(0);

			// If any wall is empty, the bounds are zero.
			if (south == null || north == null || east == null || west == null)
			{
				return Vector2.zero;
			}

			var tileSize = TileManager.Instance.TileSize;
			// Width is the x distance between the first east and west tiles, and depth the z
			// distance between north and south, each less one tile's y size.
			return new Vector2(east.transform.position.x - west.transform.position.x - tileSize.y, north.transform.position.z - south.transform.position.z - tileSize.y);
		}

		[ContextMenu("Clear")]
		public void Clear()
		{
			foreach (var w in _walls)
			{
				w.Clear();
			}
		}

		[ContextMenu("Test Create")]
		public void TestCreate()
		{
			// Rebuilds with the current total, starting from South. Tiles animate only while
			// playing.
			StartCoroutine(CreateWallsCo(TileManager.Instance.TotalTileCount, WindDirection.South, Application.isPlaying));
		}
	}
}
