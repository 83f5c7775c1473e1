/*
 * Holds the four seats' TileHands, indexed by WindDirection, and moves tiles into them. MoveTo
 * places tiles at once, while MoveToCo is the coroutine form that animates the flight and, when
 * asked, a sorting pass. When not animated, MoveToCo hands off to MoveTo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Mahjong
{
	/// <summary>
	/// 四家的手牌
	/// </summary>
	public class Hands : MonoBehaviour
	{
		[SerializeField] TileHand[] _hands = new TileHand[4];	//南东北西

		public TileHand this[WindDirection wind]
		{
			get
			{
				return _hands[(int)wind];
			}
		}

		public IEnumerable<TileHand> All
		{
			get
			{
				return _hands;
			}
		}

		void Awake()
		{
			// Each hand knows its seat by its place in the list.
			for (int i = 0; i < _hands.Length; i++)
			{
				if (_hands[i] != null)
					_hands[i].localDirection = (WindDirection)i;
			}
		}

		/// <summary>
		/// 牌直接进到wind家的手牌（不播动画）
		/// </summary>
		public void MoveTo(WindDirection wind, IEnumerable<Tile> tiles, TileStatus status, bool needArrange, float duration)
		{
			var hand = this[wind];
			foreach (var tile in tiles)
			{
				tile.Status = status;
				hand.AddTile(tile);
			}
			// needArrange sorts the hand first; otherwise the tiles are only laid out in their
			// current order.
			if (needArrange)
				hand.SortAndArrange(false, duration);
			else
				hand.ArrangeTiles(false, duration);
		}

		/// <summary>
		/// 牌飞进wind家的手牌（moveDuration），再排好（needArrange时排序，arrangeDuration）。
		/// fromWallEnd的牌（杠后从牌墙尾摸的）先抬起再飞。
		/// </summary>
		public IEnumerator MoveToCo(WindDirection wind, IEnumerable<Tile> tiles, TileStatus status, bool needArrange,
			bool isAnim, float moveDuration, float arrangeDuration, bool fromWallEnd = false)
		{
			var hand = this[wind];
			// Null entries are dropped before anything is added.
			var moved = tiles.Where(t => t != null).ToArray();
			foreach (var tile in moved)
			{
				tile.Status = status;
				hand.AddTile(tile);
			}
			if (!isAnim)
			{
				MoveTo(wind, moved, status, needArrange, 0f);
				yield break;
			}
			if (fromWallEnd)
			{
				// Each tile is lifted by one tile height during the first half of moveDuration.
				foreach (var tile in moved)
					tile.transform.DOLocalMove(tile.transform.localPosition + Vector3.up * tile.TileSize.y, moveDuration * 0.5f);
				yield return new WaitForSeconds(moveDuration * 0.5f);
			}
			// Timing example: moveDuration 0.2, arrangeDuration 0.3 and fromWallEnd give a 0.1
			// lift, a 0.2 flight and a 0.3 sort, 0.6 s in all.
			hand.ArrangeTiles(true, moveDuration);
			yield return new WaitForSeconds(moveDuration);
			if (needArrange)
			{
				hand.SortAndArrange(true, arrangeDuration);
				yield return new WaitForSeconds(arrangeDuration);
			}
		}

		public void Clear()
		{
			foreach (var h in _hands)
			{
				h.Clear();
			}
		}
	}
}
