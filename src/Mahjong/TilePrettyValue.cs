/*
 * Converts between a single integer tile code and a category plus a rank within the suit. Codes
 * 1–9, 10–18 and 19–27 map to three suits with ranks 1–9. Higher codes up to 42 are stored
 * directly as the category value, and the code property reads the pair back the same way. A plain
 * transform record for a tile and a comparer that compares values by category alone sit alongside
 * it.
 */
using System.Collections.Generic;


namespace Mahjong
{
	public class TileTransform
	{
		public Tile tile;

		public UnityEngine.Vector3 position;

		public UnityEngine.Quaternion rotation;

		public UnityEngine.Vector3 scale;
	}

	/// <summary>
	/// 麻将的漂亮值。（区分于麻将实际数值）
	/// 值为 [1 - 9]表示万, [10 - 18]表示条， [19 - 27]表示通
	/// 值为 [28-42]表示方位牌、花牌
	/// </summary>
	public struct TilePrettyValue
	{
		public TileCategory category;

		public int suitRank;

		public TilePrettyValue(TileCategory category, int suitRank)
		{
			this.category = category;
			this.suitRank = suitRank;
		}

		public TilePrettyValue(int code)
		{
			this.category = TileCategory.None;
			this.suitRank = 0;

			ParseCode(code);
		}

		public int code
		{
			get
			{
				var prettyValue = 0;
				// Non-suit categories round-trip through their enum number. For a suit, the code
				// is offset plus rank minus one, so Tiao rank 4 gives 10 + 4 - 1 = 13.
				if (this.category == TileCategory.None || (int)this.category >= 28)
					prettyValue = (int)this.category;
				else
				{
					int offset = 0;
					switch (this.category)
					{
						case TileCategory.Wan:
							offset = 1;
							break;
						case TileCategory.Tiao:
							offset = 10;
							break;
						case TileCategory.Tong:
							offset = 19;
							break;
					}
					// Offset stays 0 for a category that is neither one of the three suits nor
					// numbered 28 or above, and the code is then 0.
					if (offset > 0)
						prettyValue = offset + this.suitRank - 1;
				}
				return prettyValue;
			}
		}

		public void ParseCode(int code)
		{
			var offset = -1;
			if (code >= 1 && code <= 9)
			{
				this.category = TileCategory.Wan;
				offset = 1;
			}
			else if (code >= 10 && code <= 18)
			{
				this.category = TileCategory.Tiao;
				offset = 10;
			}
			else if (code >= 19 && code <= 27)
			{
				this.category = TileCategory.Tong;
				offset = 19;
			}
			else if (code <= 42)
			{
				//方位牌，花牌数据直接保存为enum
				this.category = (TileCategory)code;
			}
			else
			{
				this.category = TileCategory.None;
			}

			if (offset > 0)
			{
				// Example: code 23 is Tong with rank 23 - 19 + 1 = 5. Non-suit codes leave
				// suitRank as it was.
				this.suitRank = code - offset + 1;
			}
		}

		public static bool IsWind(int code)
		{
			return 28 <= code && code <= 31; //东南西北
		}

		public static int NextWind(int code)
		{
			// Winds run from 28 to 31 and wrap back to 28. Any other code except 31 is simply
			// incremented, so callers pass a wind code.
			if (code == 31) return 28;	//北的下一个是东
			return ++code;
		}
	}


	public class TileCategoryEqualityComparer : IEqualityComparer<TilePrettyValue>
	{
		public bool Equals(TilePrettyValue x, TilePrettyValue y)
		{
			// Rank is ignored, so in a hash set every tile of one suit collapses to a single
			// entry.
			return x.category == y.category;
		}

		public int GetHashCode(TilePrettyValue obj)
		{
			return obj.category.GetHashCode();
		}
	}
}
