using System.Collections.Generic;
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

		readonly List<Tile> _tiles = new List<Tile>();

		public void SetBounds(Vector2 bounds)
		{
			_bounds = bounds;
		}

		public void Clear()
		{
			foreach (var t in _tiles)
			{
				if (t == null)
					continue;
				if (Application.isPlaying)
					Destroy(t.gameObject);
				else
					DestroyImmediate(t.gameObject);
			}
			_tiles.Clear();
		}

		/// <summary>
		/// 牌被碰、吃、杠或胡走时从区域中移出；牌本身交给拿走它的一方。
		/// </summary>
		public void RemoveTile(Tile tile)
		{
			_tiles.Remove(tile);
		}
	}
}
