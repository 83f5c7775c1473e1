/*
 * Keeps each seat's discards as children of this area and lays them out in rows in front of that
 * seat. AddTile takes a tile in and reports it to TileManager; MoveToCo appends tiles to a wind's
 * row and places them; RemoveTile drops a taken tile and flags its row so that Arrange can close
 * the gap. _tiles and _rows are kept apart, and Clear destroys only the tiles that went through
 * AddTile.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Mahjong
{
	/// <summary>
	/// 打出的牌所在的区域；打出的牌是它的子物体。
	/// </summary>
	public class DiscardArea : MonoBehaviour
	{
		/// <summary>
		/// 区域大小（牌墙围出的x、z范围）
		/// </summary>
		[SerializeField] Vector2 _bounds;

		/// <summary>
		/// 每行放几张
		/// </summary>
		public int tilesPerRow = 6;
		public float moveDuration = 0.2f;

		readonly List<Tile> _tiles = new List<Tile>();
		/// <summary>
		/// 各家打出的牌，按打出的先后；索引为WindDirection
		/// </summary>
		readonly List<Tile>[] _rows = { new List<Tile>(), new List<Tile>(), new List<Tile>(), new List<Tile>() };
		/// <summary>
		/// 有牌被拿走后，该家的牌要重排
		/// </summary>
		readonly bool[] _arrangeNeeded = new bool[4];

		public void SetBounds(Vector2 bounds)
		{
			_bounds = bounds;
		}

		public void Clear()
		{
			foreach (var t in _tiles)
			{
				// A tile destroyed elsewhere compares equal to null in Unity and is skipped.
				if (t == null)
					continue;
				// Destroy is not allowed in edit mode, so DestroyImmediate is used there.
				if (Application.isPlaying)
					Destroy(t.gameObject);
				else
					DestroyImmediate(t.gameObject);
			}
			_tiles.Clear();
			foreach (var row in _rows)
				row.Clear();
			for (int i = 0; i < _arrangeNeeded.Length; i++)
				_arrangeNeeded[i] = false;
		}

		/// <summary>
		/// 打出的牌进到区域里，并记为桌面上最近打出的牌
		/// </summary>
		public void AddTile(Tile tile)
		{
			// A tile added twice is ignored, so TileManager is not told about it twice.
			if (_tiles.Contains(tile))
				return;
			_tiles.Add(tile);
			tile.transform.SetParent(transform, true);
			TileManager.Instance.AddDiscardedTile(tile);
		}

		/// <summary>
		/// wind家打出的牌飞到这家的下一个位置（面朝上平放）
		/// </summary>
		public IEnumerator MoveToCo(WindDirection wind, IEnumerable<Tile> tiles, bool isAnim)
		{
			var row = _rows[(int)wind];
			foreach (var tile in tiles)
			{
				tile.Status = TileStatus.Shown;
				row.Add(tile);
				Place(wind, tile, row.Count - 1, isAnim);
			}
			// All tiles tween at once, so one wait of moveDuration covers the whole batch.
			if (isAnim)
				yield return new WaitForSeconds(moveDuration);
		}

		public bool IsArrangeNeeded(WindDirection wind)
		{
			return _arrangeNeeded[(int)wind];
		}

		public void Arrange(WindDirection wind, bool isAnim)
		{
			var row = _rows[(int)wind];
			for (int i = 0; i < row.Count; i++)
				Place(wind, row[i], i, isAnim);
			_arrangeNeeded[(int)wind] = false;
		}

		public IEnumerator ArrangeCo(WindDirection wind, bool isAnim)
		{
			Arrange(wind, isAnim);
			if (isAnim)
				yield return new WaitForSeconds(moveDuration);
		}

		/// <summary>
		/// 第index张放在wind家面前：一行tilesPerRow张，从中间向外一行行排开
		/// </summary>
		void Place(WindDirection wind, Tile tile, int index, bool isAnim)
		{
			Vector3 forward, right;
			switch (wind)
			{
				case WindDirection.East: forward = Vector3.right; right = Vector3.forward; break;
				case WindDirection.North: forward = Vector3.forward; right = Vector3.left; break;
				case WindDirection.West: forward = Vector3.left; right = Vector3.back; break;
				default: forward = Vector3.back; right = Vector3.right; break;
			}
			var size = TileManager.Instance.TileSize;
			// With no bounds set, the first row sits two tile depths out; otherwise it sits at 15%
			// of the smaller bound, e.g. bounds (10, 8) give 1.2.
			var inner = _bounds == Vector2.zero ? size.z * 2 : Mathf.Min(_bounds.x, _bounds.y) * 0.15f;
			var row = index / tilesPerRow;
			var col = index % tilesPerRow;
			// Example with tilesPerRow 6: index 7 is row 1, col 1, so it sits one tile depth
			// beyond the first row and (1 - 2.5) = -1.5 tile widths along right from the centre.
			var pos = forward * (inner + row * size.z) + right * ((col - (tilesPerRow - 1) * 0.5f) * size.x)
			          + Vector3.up * size.y * 0.5f;
			var rot = Quaternion.LookRotation(-forward) * Quaternion.Euler(90, 0, 0);
			if (isAnim)
			{
				tile.transform.DOLocalMove(pos, moveDuration);
				tile.transform.DOLocalRotateQuaternion(rot, moveDuration);
			}
			else
			{
				tile.transform.localPosition = pos;
				tile.transform.localRotation = rot;
			}
		}

		/// <summary>
		/// 牌被碰、吃、杠或胡走时从区域中移出；牌本身交给拿走它的一方。
		/// </summary>
		public void RemoveTile(Tile tile)
		{
			// The tile is not destroyed; a row it leaves keeps its gap until Arrange places the
			// remaining tiles by their new indices.
			_tiles.Remove(tile);
			for (int i = 0; i < _rows.Length; i++)
			{
				if (_rows[i].Remove(tile))
					_arrangeNeeded[i] = true;
			}
		}
	}
}
