/*
 * Shows an action bubble over one seat for a fixed time. UpdateModel picks the seat root by wind
 * and starts a coroutine that activates the named child, lays out any win tiles, waits showTime
 * and hides the bubble again. UpdateModel reports showTime back so the caller waits for the
 * bubble. Spawned tiles sit in one shared list, which the next tile layout or a reset destroys.
 */
using System.Collections;
using System.Collections.Generic;
using Components;
using UnityEngine;

namespace Mahjong.Model.View
{
    /// <summary>
    /// The speech bubbles over the seats after an action. Each seat (by WindDirection, 0..3) has a
    /// root whose children are named by bubble id ("peng", "chi", "gang", "bu", "pao", "hupao");
    /// a model shows that child for showTime and hides the seat's others. Win tiles are laid out
    /// in the bubble's "tiles" child as copies of the tile prefab. isReset hides every bubble.
    /// </summary>
    public class TileBubblesView : ModelingViewInTime<TileBubbleModel>
    {
        /// <summary>
        /// Both how long a bubble stays up and the time reported back to the queue.
        /// </summary>
        public float showTime = 1.0f;
        /// <summary>
        /// Local x step between win tiles: three tiles sit at 0, 0.04 and 0.08.
        /// </summary>
        public float tileSpacing = 0.04f;

        /// <summary>
        /// Indexed by the wind cast to int; an empty slot makes that seat's models do nothing.
        /// </summary>
        [SerializeField] private Transform[] _seatBubbles = new Transform[4];

        /// <summary>
        /// Shared by all seats, so laying out tiles at one seat destroys those shown at another.
        /// </summary>
        private readonly List<Tile> _shownTiles = new List<Tile>();

        protected override void UpdateModel(TileBubbleModel model, ref float timeTaken)
        {
            if (model.isReset)
            {
                // Stops every waiting ShowCo so none of them runs its hide after the reset.
                StopAllCoroutines();
                HideAll();
                timeTaken = 0;
                return;
            }
            var seat = (int)model.wind;
            // A wind outside the array or an unset slot reports zero time, so the queue does not
            // wait.
            if (seat < 0 || seat >= _seatBubbles.Length || _seatBubbles[seat] == null)
            {
                timeTaken = 0;
                return;
            }
            // Only starts the show; the wait is left to the caller through timeTaken.
            StartCoroutine(ShowCo(_seatBubbles[seat], model));
            timeTaken = showTime;
        }

        public IEnumerator UpdateModelCo(TileBubbleModel model)
        {
            var timeTaken = UpdateModel(model);
            // Near-zero times skip the yield, so an instant update finishes without waiting.
            if (timeTaken > 0.001f)
            {
                yield return new WaitForSeconds(timeTaken);
            }
        }

        private IEnumerator ShowCo(Transform seatRoot, TileBubbleModel model)
        {
            Transform bubble = null;
            foreach (Transform child in seatRoot)
            {
                // Exact name match; every other bubble of this seat is switched off.
                var isThis = child.name == model.id;
                child.gameObject.SetActive(isThis);
                if (isThis)
                    bubble = child;
            }
            // No child with that id leaves the seat with all its bubbles hidden.
            if (bubble == null)
                yield break;
            if (model.tileCodes != null && model.tileCodes.Length > 0)
                ShowTiles(bubble.Find("tiles"), model.tileCodes);
            yield return new WaitForSeconds(showTime);
            bubble.gameObject.SetActive(false);
        }

        private void ShowTiles(Transform tilesRoot, int[] tileCodes)
        {
            if (tilesRoot == null || TileManager.Instance == null || TileManager.Instance.TilePrefab == null)
                return;
            // Earlier tiles are destroyed first so only this bubble's tiles remain.
            ClearTiles();
            for (int i = 0; i < tileCodes.Length; i++)
            {
                var tile = Instantiate(TileManager.Instance.TilePrefab, tilesRoot);
                tile.transform.localPosition = new Vector3(i * tileSpacing, 0, 0);
                tile.Code = tileCodes[i];
                _shownTiles.Add(tile);
            }
        }

        private void HideAll()
        {
            foreach (var seatRoot in _seatBubbles)
            {
                if (seatRoot == null)
                    continue;
                foreach (Transform child in seatRoot)
                    child.gameObject.SetActive(false);
            }
            ClearTiles();
        }

        private void ClearTiles()
        {
            foreach (var tile in _shownTiles)
            {
                // Unity makes destroyed objects compare equal to null, so tiles already gone with
                // their parent are skipped.
                if (tile != null)
                    Destroy(tile.gameObject);
            }
            _shownTiles.Clear();
        }
    }
}
