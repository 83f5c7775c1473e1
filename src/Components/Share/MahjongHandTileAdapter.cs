/*
 * Redraws a TileHand from a Mahjong player's hand: the hand is rebuilt for the full tile count,
 * groups are added, the remaining tiles get their codes, and the hand is sorted.
 */
namespace Components.Share
{
	using System.Collections.Generic;
	using System.Linq;
	using Common;
	using UnityEngine;

	using Mahjong;

	public class MahjongHandTileAdapter : ModelingViewInTime<MahjongHandTileAdapterModel>
	{
		public TileHand tileHand = null;

		protected override void UpdateModel(MahjongHandTileAdapterModel model, ref float timeTaken)
		{
			// Counts loose and grouped tiles together: 4 loose tiles and groups of 3 and 4 give
			// 11.
			var cnt = model.handTileCodes.Length + model.handGroups.Sum(g => g.tileCodes.Length);
			this.tileHand.Clear();
			this.tileHand.tileCount = cnt;
			this.tileHand.CreateHand(false);
			foreach (var group in model.handGroups)
			{
				this.tileHand.AddGroup(group.tileCodes, group.type);
			}
			int index = 0;
			// Codes go to UngroupedTiles in order, so there must be no more ungrouped tiles than
			// handTileCodes entries.
			foreach (var tile in this.tileHand.UngroupedTiles)
			{
				tile.Code = model.handTileCodes[index];
				index++;
			}
			this.tileHand.SortAndArrange(false, 0.1f);
		}
	}

	public class MahjongHandTileAdapterModel
	{
		public List<HandGroupInfo> handGroups;
		public int[] handTileCodes;

		public MahjongHandTileAdapterModel(MahjongRoomCharacter user)
		{
			// Keeps the character's own list and array, not copies.
			this.handGroups = user.handGroups;
			this.handTileCodes = user.handTileCodes;
		}
	}
}
