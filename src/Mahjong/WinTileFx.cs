/*
 * Places a particle effect at the winning tile and plays it, or stops and hides it. Show and Hide
 * store the tile and wind, then one routine moves the effect to the tile's x and z while keeping
 * its own height, and starts or stops every child particle system.
 */
using UnityEngine;
using Components.Attributes;

namespace Mahjong
{
	public class WinTileFx : MonoBehaviour
	{
		[AllowNone]
		public Tile tile;

		public WindDirection wind;

		public void Show(Tile winTile, WindDirection atWind)
		{
			this.tile = winTile;
			this.wind = atWind;
			ToggleWinTileFx(true);
		}

		public void Hide()
		{
			this.tile = null;
			// COUNT stands for no wind while the effect is hidden.
			this.wind = WindDirection.COUNT;
			ToggleWinTileFx(false);
		}

		void ToggleWinTileFx(bool isOn)
		{
			Vector3 tilePos;
			if (!isOn || tile == null)
			{
				// With no tile, the effect moves to the world origin's x and z.
				tilePos = Vector3.zero;
			}
			else
			{
				tilePos = this.tile.transform.position;
			}

			float heightY = this.transform.position.y;
			var fxPos = new Vector3(tilePos.x, heightY, tilePos.z);
			this.transform.position = fxPos;

			var fxs = this.GetComponentsInChildren<ParticleSystem>();
			foreach (var f in fxs)
			{
				if (isOn)
					f.Play();
				else
					f.Stop();
			}

			// With a null tile the object is deactivated, even when Show was called.
			this.gameObject.SetActive(isOn && tile != null);
		}
	}
}
