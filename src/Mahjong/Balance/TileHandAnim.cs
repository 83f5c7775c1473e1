using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Mahjong.Balance
{
    /// <summary>
    /// The winning hand on a balance screen: MakeWinHand builds it hidden (scale zero), the tween
    /// from ShowWinHandCo grows it in and deals the tiles in one per frame, ResetWinHand removes it.
    /// </summary>
    public class TileHandAnim : MonoBehaviour
    {
        [SerializeField] private TileHand _winHand;
        [SerializeField] private Vector3 _winHandScale = Vector3.one;
        public float winHandAnimTime = 0.5f;

        /// <summary>
        /// The groups take their tiles first, the loose tiles get handTileCodes in order; fxSetter
        /// (may be null) then runs on every tile.
        /// </summary>
        public void MakeWinHand(HandGroupInfo[] handGroups, int[] handTileCodes, Action<Tile> fxSetter)
        {
            int tileCount = handTileCodes.Length;
            foreach (var groupInfo in handGroups)
                tileCount += groupInfo.tileCodes.Length;
            _winHand.tileCount = tileCount;
            _winHand.CreateHand();
            foreach (var item in handGroups)
                _winHand.AddGroup(item.tileCodes, item.type);
            int i = 0;
            foreach (var t in _winHand.UngroupedTiles)
            {
                t.Code = handTileCodes[i];
                i++;
            }
            _winHand.SortAndArrange(false);
            if (fxSetter != null)
            {
                foreach (var t in _winHand.tiles)
                    fxSetter(t);
            }
            _winHand.transform.localScale = Vector3.zero;
        }

        public Tween ShowWinHandCo()
        {
            var tiles = _winHand.tiles.ToArray();
            return DOTween.Sequence()
                .AppendCallback(() => StartCoroutine(ShowTiles(tiles)))
                .Append(_winHand.transform.DOScale(_winHandScale, winHandAnimTime));
        }

        private IEnumerator ShowTiles(Tile[] tiles)
        {
            foreach (var t in tiles)
                t.transform.localScale = Vector3.zero;
            foreach (var tile in tiles)
            {
                tile.transform.localScale = Vector3.one;
                yield return null;
            }
        }

        public void ResetWinHand()
        {
            _winHand.Clear();
            _winHand.transform.localScale = Vector3.zero;
        }
    }
}
