/*
 * Extends the timed effect with a set of tiles whose faces Init fills from an int[] under
 * "tileCodes". Each tile left without a code is hidden.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Mahjong
{
	public class ActionTileFx : ActionFx
	{
		public Tile[] tiles;

		public override void Init(Hashtable args)
		{
			if (tiles.Length == 0)
			{
				DebugWrapper.LogError("'Tiles are not set on: " + name, this);
				return;
			}

			foreach (var tile in tiles)
			{
				// Every tile is reset first, so tiles beyond the supplied codes end at 0 and are
				// hidden below.
				tile.Code = 0;
			}

			if (args.ContainsKey("tileCodes"))
			{
				var codes = (int[])args["tileCodes"];
				// Extra codes or extra tiles are ignored. For example, three codes on five tiles
				// fill tiles 0 to 2.
				var minNum = Mathf.Min(codes.Length, tiles.Length);
				for (int i = 0; i < minNum; i++)
					tiles[i].Code = codes[i];
			}

			foreach (var tile in tiles)
			{
				tile.gameObject.SetActive(tile.Code > 0);
			}
		}

		protected override IEnumerator PlayOnceCoInternal()
		{
			return base.PlayOnceCoInternal();
		}
	}
}
