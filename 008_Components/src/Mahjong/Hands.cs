using System.Collections.Generic;
using UnityEngine;

namespace Mahjong
{
	/// <summary>
	/// 四家的手牌
	/// </summary>
	public class Hands : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the WindDirection value, so the array order must match that enum.
		/// </summary>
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

		public void Clear()
		{
			foreach (var h in _hands)
			{
				h.Clear();
			}
		}
	}
}
