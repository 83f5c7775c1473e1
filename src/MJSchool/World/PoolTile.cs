/*
 * Adds selection state and visual feedback to one tile in the answer pool. Setting state compares
 * the new value against the stored _state to find what changed. It raises or sinks the tile, swaps
 * materials, and creates or destroys popup, correct, wrong and help-arrow effects as children of
 * the tile. _state is stored last, so the helpers see the previous value. SelectPool supplies
 * position and settings before any state change.
 */
using System;
using DG.Tweening;
using Mahjong;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MJSchool.World
{
    [RequireComponent(typeof(Tile))]
    public class PoolTile : MonoBehaviour
    {
        /// <summary>
        /// Bit-flag states: Correct includes the Selected bit plus its own flag, so a correct tile
        /// still counts as selected.
        /// </summary>
        public enum State : byte
        {
            Clear = 0b0000_0000,
            Selected = 0b0000_0001,
            Correct = 0b0000_0001 | 0b0000_0010,
            Wrong = 0b0000_0100
        }

        /// <summary>
        /// Resting position set by SelectPool; lift and sink offsets are measured from it.
        /// </summary>
        public Vector3 position;
        [NonSerialized]
        public SelectPool.TileSettings settings;

        /// <summary>
        /// Tracks whether the object is enabled: visible tiles tween to new positions, hidden ones
        /// snap.
        /// </summary>
        private bool _isVisible;
        private Tile _tile;

        private const byte CorrectFlag = 0b0000_0010;

        [SerializeField]
        public State _state;
        private GameObject _popupFx;
        private GameObject _correctFx;
        private GameObject _wrongFx;
        private PoolHelpArrow _helpArrow;

        [HeaderAttribute("测试用")]
        public State testState;

        /// <summary>
        /// The Tile is looked up once and then cached.
        /// </summary>
        public Tile tile => _tile ??= GetComponent<Tile>();
        public int code => tile.Code;

        private void OnEnable()
        {
            _isVisible = true;
        }

        private void OnDisable()
        {
            // Cleared before resetting the state, so the reset snaps the tile into place instead
            // of starting a tween on a disabled object.
            _isVisible = false;
            state = State.Clear;
        }

        public void SetTile(int code, Vector3 scale)
        {
            // Applies code, scale and resting position; the tile stays inactive until the pool's
            // spawn animation activates it.
            if (tile == null) return;
            tile.Code = code;
            tile.transform.position = position;
            tile.transform.localScale = scale;
        }

        public void Hide()
        {
            if (tile == null) return;
            tile.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            DestroyImmediate(gameObject);
        }

        public State state
        {
            get => _state;
            set => UpdateState(value);
        }

        /// <summary>
        /// The stored _state still holds the previous value here; each helper compares against it
        /// to decide whether to animate.
        /// </summary>
        private void UpdateState(State state)
        {
            // Wrong is handled first and exits early, so a Wrong state never touches selection or
            // correct effects; it is still stored so that leaving it later is seen as a change.
            var isWrong = CompareState(state, State.Wrong);
            UpdateWrongState(isWrong);
            if (isWrong)
            {
                _state = state;
                return;
            }

            UpdateWrongState(false);
            // Runs after the wrong-state reset so its active or inactive materials take effect
            // rather than the inactive ones set above.
            SetSelected(CompareState(state, State.Selected));
            UpdateCorrectState(CompareState(state, State.Correct));

            _state = state;
        }

        private void SetSelected(bool isSelected)
        {
            // True only when the Selected bit actually flips, so reapplying the same state moves
            // nothing and leaves effects alone.
            var stateChanged = isSelected != HasState(State.Selected);
            // The lift is a fraction of tile thickness: with popupDistance 0.3 and a 0.02 thick
            // tile, a selected tile rises 0.006.
            var newPos = position + Vector3.up * (isSelected ? tile.TileSize.z * settings.popupDistance : 0);
            if (_isVisible)
            {
                if (stateChanged)
                {
                    tile.transform.DOLocalMove(newPos, settings.popTime);
                }
            }
            else
            {
                tile.transform.localPosition = newPos;
            }

            tile.SetMaterials(isSelected ? settings.activeMaterials : settings.inactiveMaterials);
            // fx
            var show = stateChanged && isSelected;
            UpdateFx(
                show,
                settings.popupFxPrefab,
                ref _popupFx,
                settings.popupFxOffset,
                Quaternion.identity,
                Vector3.one
            );

            if (stateChanged)
            {
                // Any change of selection removes the help arrow.
                ClearHelpArrow();
            }
        }

        private void UpdateCorrectState(bool isCorrect)
        {
            UpdateFx(
                isCorrect,
                settings.correctFxPrefab,
                ref _correctFx,
                settings.correctFxOffset,
                Quaternion.identity,
                Vector3.one
            );
        }

        private void UpdateWrongState(bool isWrong)
        {
            var stateChanged = isWrong != HasState(State.Wrong);
            // The sink is a fraction of tile thickness: with sinkDistance 0.2, a 0.02 thick tile
            // drops 0.004.
            var newPos = position + Vector3.down * (isWrong ? tile.TileSize.z * settings.sinkDistance : 0);
            if (_isVisible)
            {
                if (stateChanged)
                {
                    tile.transform.DOLocalMove(newPos, settings.popTime);
                }
            }
            else
            {
                tile.transform.localPosition = newPos;
            }

            tile.SetMaterials(isWrong ? settings.wrongMaterials : settings.inactiveMaterials);
            // fx
            var localScale = transform.localScale;
            // Divides out the tile's own scale so the effect keeps its prefab size: a tile scaled
            // 1.5 gives a factor of about 0.667.
            var invertedScale = new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z);
            // Aligns the wrong effect with the main camera's rotation when there is one.
            var rot = Camera.main != null
                ? Camera.main.transform.rotation
                : Quaternion.identity;
            UpdateFx(
                isWrong,
                settings.wrongFxPrefab,
                ref _wrongFx,
                settings.wrongFxOffset,
                rot,
                invertedScale
            );
            // breathing anim
            if (_wrongFx != null)
            {
                var originScale = _wrongFx.transform.localScale;
                var minScale = originScale * 0.8f;
                // Loops forever, shrinking to 80% in 0.5 s and returning in 0.5 s; the loop ends
                // when the effect is destroyed.
                DOTween.Sequence()
                    .Append(
                        _wrongFx.transform.DOScale(minScale, 0.5f).SetEase(Ease.InOutCubic)
                    )
                    .Append(
                        _wrongFx.transform.DOScale(originScale, 0.5f)
                            .SetEase(Ease.InOutCubic)
                    )
                    .SetLoops(-1);
            }
        }

        /// <summary>
        /// Keeps at most one instance per slot. Hiding destroys the instance and clears the
        /// reference. Showing creates one only if none exists, so repeated shows keep the first
        /// instance's placement.
        /// </summary>
        private void UpdateFx(
            bool show,
            GameObject prefab,
            ref GameObject go,
            Vector3 localPos,
            Quaternion worldRot,
            Vector3 scaleFactor
        )
        {
            if (!show)
            {
                if (go != null)
                {
                    Destroy(go);
                    go = null;
                }

                return;
            }

            if (go == null)
            {
                // Parented to the tile with local values kept. The offset is local, the rotation
                // is in world space, and the prefab's scale is multiplied by scaleFactor.
                go = Instantiate(prefab, transform, false);
                go.transform.localPosition = localPos;
                go.transform.rotation = worldRot;
                var localScale = go.transform.localScale;
                go.transform.localScale = new Vector3(
                    localScale.x * scaleFactor.x,
                    localScale.y * scaleFactor.y,
                    localScale.z * scaleFactor.z
                );
                go.SetActive(true);
            }
        }

        /// <summary>
        /// Same create-once and destroy rules for a component prefab; the whole GameObject owning
        /// the instance is destroyed.
        /// </summary>
        private void UpdateFx<T>(
            bool show,
            T prefab,
            ref T instance,
            Vector3 localPos,
            Quaternion worldRot,
            Vector3 scaleFactor
        ) where T : Component
        {
            if (!show)
            {
                if (instance != null)
                {
                    Destroy(instance.gameObject);
                    instance = null;
                }

                return;
            }

            if (instance == null)
            {
                instance = Instantiate(prefab, transform, false);
                instance.transform.localPosition = localPos;
                instance.transform.rotation = worldRot;
                var localScale = instance.transform.localScale;
                instance.transform.localScale = new Vector3(
                    localScale.x * scaleFactor.x,
                    localScale.y * scaleFactor.y,
                    localScale.z * scaleFactor.z
                );
                instance.gameObject.SetActive(true);
            }
        }

        public bool HasState(State checking)
        {
            return CompareState(_state, checking);
        }

        /// <summary>
        /// Clear needs an exact match. Selected and Wrong need their bits set. Correct tests only
        /// its own flag bit. For example, a Correct state also passes the Selected check. Any other
        /// value checked returns false.
        /// </summary>
        private bool CompareState(State state, State checking)
        {
            return checking switch
            {
                State.Clear => state == State.Clear,
                State.Selected => (state & checking) == checking,
                State.Wrong => (state & checking) == checking,
                State.Correct => (state & (State)CorrectFlag) == (State)CorrectFlag,
                _ => false
            };
        }

        [Cheers.ClickMe]
        public void MakeHelpArrow()
        {
            // Uses the same inverse-scale step as the wrong effect, so the arrow keeps its prefab
            // size on a scaled tile.
            var localScale = transform.localScale;
            var invertedScale = new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z);
            UpdateFx(
                true,
                settings.helpArrowPrefab,
                ref _helpArrow,
                settings.helpArrowOffset,
                Quaternion.identity,
                invertedScale
            );
        }

        private void ClearHelpArrow()
        {
            // The prefab is not read when hiding, so null is passed; the zero vectors are unused.
            UpdateFx(
                false,
                (PoolHelpArrow)null,
                ref _helpArrow,
                Vector3.zero,
                Quaternion.identity,
                Vector3.zero
            );
        }

        [Cheers.ClickMe]
        public void ApplyTestState()
        {
            // Goes through the state setter, so all effects and movement apply as in play.
            state = testState;
        }
    }
}
