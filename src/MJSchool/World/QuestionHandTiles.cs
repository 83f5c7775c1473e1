/*
 * Builds the question hand on the attached TileHand and drops its tiles in from the middle
 * outward, one centre tile or centre pair at a time.
 */
using UnityEngine;
using GameBase;
using DG.Tweening;
using Mahjong;
using System.Collections.Generic;
using System.Linq;

namespace MJSchool.World
{
	[RequireComponent(typeof(TileHand))]
	public class QuestionHandTiles : MonoBehaviour
	{
		[Header("动画设置")]
		public float animDropRelDistance = 1f;
		public float pairAnimInterval = 0.1f;
		public float pairAnimTime = 0.5f;
		public Ease pairAnimEase = Ease.OutBack;

		private TileHand _h;
		private TileHand hand
		{
			get {
				return _h ?? (_h = GetComponent<TileHand>());
			}
		}

		private void Awake()
		{
			// Clearing here means no tiles show until MakeHand builds them.
			hand.Clear();
		}

		public void MakeHand(int[] codes)
		{
			hand.CreateHand(codes);
			PlayMakingHandAnim();
		}

		private void PlayMakingHandAnim()
		{
			// 每次从中间取出一对牌，依次下落
			List<Tile> tilesToAnim = hand.UngroupedTiles.ToList();
			Sequence tween = DOTween.Sequence();
			float delay = 0;
			while (tilesToAnim.Count > 0) {
				Tile[] tilesInPair;
				// An odd count takes the single middle tile, and an even count takes the two
				// around the centre. With 13 tiles, index 6 goes first alone, then indexes 5 and 6
				// of the 12 left, and so on: 7 steps in all.
				float pairIndex = tilesToAnim.Count / 2f;
				int idx = (int)pairIndex;
				if (pairIndex % 1 == 0) {
					tilesInPair = new Tile[]{ tilesToAnim[idx - 1], tilesToAnim[idx] };
					tilesToAnim.RemoveRange(idx - 1, 2);
				} else {
					tilesInPair = new Tile[]{ tilesToAnim[idx] };
					tilesToAnim.Remove(tilesToAnim[idx]);
				}
				tilesInPair.ForEach(tile => {
					var origPos = tile.transform.localPosition;
					tile.gameObject.SetActive(false);
					// Each tile starts hidden, raised by animDropRelDistance tile heights and
					// scaled to zero. Its own delayed sequence shows it, moves it back and scales
					// it to 1 in 0.1 s, and all these sequences run in parallel inside tween.
					tile.transform.localPosition = origPos + tile.transform.up * animDropRelDistance * tile.TileSize.y;
					tile.transform.localScale = Vector3.zero;
					tween.Join(DOTween.Sequence().SetDelay(delay)
						.AppendCallback(() => tile.gameObject.SetActive(true))
						.Append(tile.transform.DOLocalMove(origPos, pairAnimTime).SetEase(pairAnimEase))
						.Join(tile.transform.DOScale(1, 0.1f)));
				});
				// Each step starts pairAnimInterval later, so with 13 tiles and 0.1 the last pair
				// starts at 0.6 s.
				delay += pairAnimInterval;
			}
		}

		[Cheers.ClickMe]
		private void TestMakeHand()
		{
			MakeHand(new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13});
		}
	}
}
