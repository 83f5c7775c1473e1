/*
 * Builds one side of the tile wall and draws tiles from it. The tiles are this object's child
 * transforms, laid out in stacks of two. CreateWallCo clears the wall and creates tiles column by
 * column, and can drop each one into place. Draws count backwards from the last child and skip a
 * number of stacks first. Tile and stack counts are read live from the children.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Mahjong
{
	public class TileWall : MonoBehaviour
	{
		public const int TilesPerStack = 2;

		public int TileCount => transform.childCount;
		/// <summary>
		/// Example: 23 children give 12 stacks, with the half stack counted as one.
		/// </summary>
		public int StackCount => Mathf.CeilToInt(this.TileCount / (float)TilesPerStack);

		public int initTileCount = 24;

		[ContextMenu("Clear")]
		public void Clear()
		{
			// Iterates from the end so that removing children never shifts indices still to be
			// visited. Destroy cannot be used outside play mode, so the editor path uses
			// DestroyImmediate.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				var go = transform.GetChild(i).gameObject;

				if (Application.isPlaying)
					Destroy(go);
				else
					DestroyImmediate(go);
			}
		}

		public IEnumerator CreateWallCo(bool isAnim, float interval, float singleDuration, System.Action onComplete = null)
		{
			Clear();

			var tileSize = TileManager.Instance.TileSize;
			var intervalYield = new WaitForSeconds(interval);

			var xPos = tileSize.x * 0.5f;
			for (int i = 0; i < initTileCount; i++)
			{
				// Even i goes to the lower layer and odd i to the upper layer. x advances one tile
				// width after each odd i, so tiles 0 and 1 share the first column.
				var yIndex = i % 2;
				var zPos = (yIndex + 0.5f) * tileSize.z;
				var finalPos = new Vector3(xPos, zPos, 0);

				var tile = Instantiate(TileManager.Instance.TilePrefab);
				tile.transform.SetParent(this.transform, false);
				tile.transform.localEulerAngles = new Vector3(90, 0, 0);

				if (!isAnim)
				{
					tile.transform.localPosition = finalPos;
				}
				else
				{
					// Animated tiles start slightly above their spot and fall into it. The loop
					// waits only the interval before the next tile, so drops overlap when the
					// interval is shorter than the drop.
					tile.transform.localPosition = finalPos + Vector3.up * 0.05f;
					tile.transform.DOLocalMove(finalPos, singleDuration).SetEase(Ease.InCubic);
					yield return intervalYield;
				}

				if (yIndex == 1)
				{
					xPos += TileManager.Instance.TilePrefab.TileSize.x;
				}
			}

			onComplete?.Invoke();
		}

		public Tile GetTile(int index)
		{
			if (index < 0 || index >= transform.childCount)
				return null;
			return transform.GetChild(index).GetComponent<Tile>();
		}

		/// <summary>
		/// 抓牌
		/// </summary>
		/// <param name="stackCount">数量</param>
		/// <param name="skippedStackCount">跳过牌墩数</param>
		/// <param name="isEnoughPicked">是否抓够</param>
		public IEnumerable<Transform> PickTileStacks(int stackCount, int skippedStackCount, out bool isEnoughPicked)
		{
			var result = new List<Transform>();
			// Example: stackCount 2 with skippedStackCount 1 passes over the last two children and
			// returns the four before them, newest first.
			var picks = TilesPerStack * stackCount;

			var skipped = skippedStackCount * TilesPerStack;

			var i = transform.childCount - 1;
			var count = 0;
			while (i >= 0)
			{
				if (count >= skipped)
				{
					if (count >= skipped + picks) break;
					result.Add(transform.GetChild(i));
				}

				i--;
				count++;
			}

			// False when the wall ran out before the requested count was reached.
			isEnoughPicked = result.Count == picks;
			return result;
		}

		public IEnumerable<Transform> PickDealerSkipping(int skippedStackCount)
		{
			var ret = new[] { null as Transform, null };
			var skippedTiles = TilesPerStack * skippedStackCount;
			// The first pick is the last child left after the skipped stacks. The second is four
			// children earlier, which is the same layer two stacks back. The wall must hold at
			// least the skipped tiles plus five children, or GetChild throws.
			var indexOfFirstPick = transform.childCount - skippedTiles - 1;

			ret[0] = transform.GetChild(indexOfFirstPick);
			ret[1] = transform.GetChild(indexOfFirstPick - 4);

			return ret;
		}
	}
}
