/*
 * Lays out a grid of selectable tiles for a range of codes, animates them in, and reports
 * selections. Spawn hides the current tiles. It rebuilds the pool only when the tile count
 * changes, then computes grid positions and assigns codes in ascending order. A coroutine then
 * pops tiles in snake order and jumps them column by column, with input disabled until both
 * finish. Clicks toggle a tile's Selected bit and report it through onTileSelected. CheckAnswer
 * later marks each tile wrong, correct or missed. Help arrows wait until spawning ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using Mahjong;
using UnityEngine;

namespace MJSchool.World
{
    public class SelectPool : MonoBehaviour, ITileInputHandler
    {
        /// <summary>
        /// Shared by every PoolTile: BuildPool hands each tile this same instance, so edits apply
        /// to all tiles.
        /// </summary>
        [Serializable]
        public class TileSettings
        {
            public Material[] activeMaterials;
            public Material[] inactiveMaterials;
            public GameObject popupFxPrefab;
            public Vector3 popupFxOffset;

            [HeaderAttribute("正确答案显示设置")]
            public GameObject correctFxPrefab;

            public Vector3 correctFxOffset;
            public Material[] wrongMaterials;
            public GameObject wrongFxPrefab;

            [HeaderAttribute("新手帮助设置")]
            public PoolHelpArrow helpArrowPrefab;

            [HeaderAttribute("选中状态设置")] [Cheers.Help("底牌选中/高亮时的弹起高度，该值为相对于牌本身厚度的比例")]
            public float popupDistance = .3f;

            public float popTime = .05f;

            [HeaderAttribute("错误答案显示设置")]
            public float sinkDistance = .2f;

            public Vector3 wrongFxOffset = new Vector3(0, 0, .055f);
            public Vector3 helpArrowOffset = new Vector3(0, 0, .055f);
        }

        [HeaderAttribute("布局设置")]
        public int tileNumPerRow = 9;

        /// <summary>
        /// Scale applied to every tile; it also scales the tile size used for the grid layout and
        /// is the end size of the pop animation.
        /// </summary>
        public Vector3 scale = Vector3.one * 1.5f;
        /// <summary>
        /// Gap between tiles as a fraction of the scaled tile width (x) and depth (y).
        /// </summary>
        public Vector2 relativeMargin;
        public Vector3 tileRotation = new Vector3(-90, 180, 0);

        [HeaderAttribute("动画设置")]
        public float popTime = .4f;

        public Ease popEase = Ease.OutSine;
        public float popInterval = 0.05f;

        public float jumpTime = 0.2f;
        public float jumpForce = 0.2f;

        public float jumpInterval = 0.08f;
        public Ease jumpEase;

        [HeaderAttribute("底牌公共设置")]
        public TileSettings tileSettings = new TileSettings();

        private int _tileCount;
        /// <summary>
        /// Codes to leave out of the animation; their tiles keep a code but are never activated,
        /// leaving gaps in the grid.
        /// </summary>
        private int[] _excludedCodes;

        private PoolTile[] _poolTiles;

        /// <summary>
        /// Row count rounded up: 27 tiles at 9 per row gives 3 rows, and 28 gives 4.
        /// </summary>
        private int Rows => Mathf.CeilToInt(
            (float)_tileCount / tileNumPerRow
        );

        /// <summary>
        /// True from Spawn until the jump animation finishes; ShowHelpArrowsCo waits on it.
        /// </summary>
        private bool _isSpawning;

        public Action<int, bool> onTileSelected;

        private void OnEnable()
        {
            TileInputManager.Instance.Register(this);
            // Forces hover input while the pool is active; OnDisable restores the platform mode.
            TileInputManager.Instance.ForceInputMode(TileInputManager.InputMode.Hover);
        }

        private void OnDisable()
        {
            TileInputManager.Instance.Unregister(this);
            TileInputManager.Instance.RestorePlatformInputMode();
        }

        public void Spawn(int startCode, int endCode, params int[] excludedCodes)
        {
            _isSpawning = true;
            // Clear runs before the count check, so tiles that are reused start hidden.
            TileInputManager.Instance.ResetInteractState();

            Clear();
            // Count is inclusive: codes 1 to 27 give 27 tiles.
            var tileCount = endCode - startCode + 1;
            if (tileCount != _tileCount)
            {
                _tileCount = tileCount;
                BuildPool();
            }

            _excludedCodes = excludedCodes;

            // Positions must be set before UpdateTiles, which places each tile at its stored
            // position.
            ComputePositions(_tileCount);
            UpdateTiles(startCode, endCode);
            StartCoroutine(PlaySpawnCo());
        }

        public void Clear()
        {
            if (_poolTiles == null) return;
            // Hiding deactivates each tile, and PoolTile clears its state when disabled.
            TypeUtility.ForEach(_poolTiles, pt => pt.Hide());
        }

        private void BuildPool()
        {
            // destroy old pool
            if (_poolTiles != null)
            {
                TypeUtility.ForEach(_poolTiles, pt => pt.Destroy());
            }

            // create new pool
            _poolTiles = new PoolTile[_tileCount];
            // New tiles start inactive and Clear, and share tileSettings by reference.
            for (var k = 0; k < _tileCount; k++)
            {
                var go = Instantiate(TileManager.Instance.TilePrefab, transform);
                go.transform.localRotation = Quaternion.Euler(tileRotation);
                go.gameObject.SetActive(false);
                // add poolTile
                var poolTile = go.gameObject.AddComponent<PoolTile>();
                poolTile.settings = tileSettings;
                poolTile.state = PoolTile.State.Clear;
                _poolTiles[k] = poolTile;
            }
        }

        private void UpdateTiles(int startCode, int endCode)
        {
            if (_poolTiles == null)
            {
                BuildPool();
            }

            for (var i = 0; i < _tileCount; i++)
            {
                // Tile i gets code startCode + i, so the pool is ordered by ascending code, which
                // CheckAnswer relies on.
                _poolTiles[i].SetTile(startCode + i, scale);
            }
        }

        private void ComputePositions(int tileCount)
        {
            // Grid is centred on the pool: x runs across a row and rows advance toward negative z.
            // Each tile sits at half its thickness so it rests on the plane.
            var size = TileManager.Instance.TileSize;
            size.x *= scale.x;
            size.y *= scale.y;
            size.z *= scale.z;
            // Worked example: tiles 1 unit wide, zero margin and 9 per row give a row width of 9.
            // offset.x is then 4.5 - 0.5 = 4, so tile centres run from -4 to 4. A short last row
            // uses the same offset and so starts at the left edge.
            var margin = new Vector2(size.x * relativeMargin.x, size.y * relativeMargin.y);
            // offset be half from center
            var offset = new Vector2(
                size.x * tileNumPerRow + margin.x * (tileNumPerRow - 1),
                size.y * Rows + margin.y * (Rows - 1)
            ) * .5f - new Vector2(size.x * .5f, size.y * .5f);
            var posX = 0f;
            var posY = size.z * .5f;
            var posZ = 0f;

            var idx = 0;
            for (var j = 0; j < Rows; j++)
            {
                for (var i = 0; i < tileNumPerRow; i++)
                {
                    if (idx >= tileCount)
                    {
                        break;
                    }

                    _poolTiles[idx].position = new Vector3(
                        posX - offset.x,
                        posY,
                        posZ + offset.y
                    );
                    posX += size.x + margin.x;
                    idx++;
                }

                posX = 0;
                // Each new row moves back by one tile depth plus margin.
                posZ -= (size.y + margin.y);
            }
        }

        private IEnumerator PlaySpawnCo()
        {
            // Input is blocked while tiles animate in and is re-enabled only after the jump
            // finishes.
            TileInputManager.Instance.DisableInteract();
            var popDelay = 0f;
            var totalPopAnim = DOTween.Sequence().SetId(this);
            for (var j = 0; j < Rows; j++)
            {
                // Snake order: even rows pop left to right, odd rows right to left. Each tile
                // starts popInterval after the one before it.
                var reverse = j % 2 != 0;
                for (var i = 0; i < tileNumPerRow; i++)
                {
                    var poolTile = GetPoolTileByCoord(reverse ? tileNumPerRow - i - 1 : i, j);
                    // Excluded codes and cells past the last tile return null, so they are skipped
                    // without using up a delay slot.
                    if (poolTile == null) continue;
                    totalPopAnim.Join(PlayTilePopAnim(poolTile.tile, popDelay));
                    popDelay += popInterval;
                }
            }

            yield return totalPopAnim.WaitForCompletion();

            var jumpDelay = 0f;
            var totalJumpAnim = DOTween.Sequence().SetId(this);
            // Jumps go column by column: all tiles in a column share a delay, and the next column
            // starts jumpInterval later.
            for (var i = 0; i < tileNumPerRow; i++)
            {
                for (int j = 0; j < Rows; j++)
                {
                    var poolTile = GetPoolTileByCoord(i, j);
                    if (poolTile == null) continue;
                    // Jumps in place, one hop of height jumpForce lasting jumpTime.
                    totalJumpAnim.Join(poolTile.tile.transform.DOJump(
                        poolTile.tile.transform.position,
                        jumpForce,
                        1,
                        jumpTime
                    ).SetDelay(jumpDelay).SetEase(jumpEase));
                }

                jumpDelay += jumpInterval;
            }

            yield return totalJumpAnim.WaitForCompletion();

            TileInputManager.Instance.EnableInteract();
            _isSpawning = false;
        }

        private Tween PlayTilePopAnim(Tile tile, float delay)
        {
            // Shrinks the tile to 10% and hides it at once; it reappears only when its delay ends,
            // then grows back to full scale over popTime.
            tile.transform.localScale = scale * .1f;
            tile.gameObject.SetActive(false);
            return DOTween.Sequence().SetDelay(delay)
                .AppendCallback(() =>
                {
                    tile.gameObject.SetActive(true);
                })
                .Append(tile.transform.DOScale(scale, popTime).SetEase(popEase));
        }

        #region Find Tile

        private int GetIndexByCoord(int x, int y)
        {
            // Row-major index, for example x 3 and y 2 with 9 per row gives 21; results outside
            // the pool give -1.
            var idx = x + y * tileNumPerRow;
            if (idx < 0 || idx >= _tileCount) return -1;
            return idx;
        }

        private PoolTile GetPoolTileByCoord(int x, int y)
        {
            var idx = GetIndexByCoord(x, y);
            if (idx < 0) return null;
            var poolTile = _poolTiles[idx];
            if (_excludedCodes != null && _excludedCodes.Contains(poolTile.tile.Code))
            {
                return null;
            }

            return poolTile;
        }

        private PoolTile GetPoolTileByTile(Tile tile)
        {
            return tile.GetComponent<PoolTile>();
        }

        private PoolTile GetPoolTileByCode(int code)
        {
            // Returns null when no tile has the code.
            return _poolTiles.FirstOrDefault(pt => pt.code == code);
        }

        #endregion

        /// <summary>
        /// Sorts answers in place and walks the tiles, which are in ascending code order, with a
        /// pointer into the sorted answers. The pointer advances only on a match, so each answer
        /// should appear once and lie within the spawned range. A selected non-answer tile becomes
        /// Wrong. A selected answer becomes Correct. An unselected answer is shown as Selected,
        /// marking it as missed.
        /// </summary>
        public void CheckAnswer(int[] answers)
        {
            TileInputManager.Instance.DisableInteract();

            Array.Sort(answers);

            var i = 0;
            foreach (var pt in _poolTiles)
            {
                var correct = i < answers.Length && pt.code == answers[i];

                if (!correct && pt.HasState(PoolTile.State.Selected))
                {
                    pt.state = PoolTile.State.Wrong;
                }

                if (!correct) continue;
                i++;
                if (pt.HasState(PoolTile.State.Selected))
                {
                    pt.state = PoolTile.State.Correct;
                }
                else
                {
                    pt.state = PoolTile.State.Selected;
                }
            }
        }


        public void SetInteractable(bool isInteractable)
        {
            if (_poolTiles == null) return;
            // Sets the flag on every tile, including excluded ones.
            TypeUtility.ForEach(_poolTiles, pt => pt.tile.Interactable = isInteractable);
        }

        #region Input Handle

        public bool IsTileInteractable(Tile tile)
        {
            // Any tile carrying a PoolTile counts as interactable; blocking is done through
            // e.canInteract and DisableInteract.
            return GetPoolTileByTile(tile) != null;
        }

        public bool IsTileDraggable(Tile tile)
        {
            // Pool tiles are only clicked, never dragged; the empty handlers below exist for the
            // input interface.
            return false;
        }

        public void OnMouseEnter(Tile tile, out Tile[] attachedTiles, InputEventArgs e)
        {
            attachedTiles = null;
        }

        public void OnMouseLeave(Tile leaveTile, Tile[] attachedTiles, Tile enterTile, InputEventArgs e)
        {
        }

        public void OnClick(Tile tile, Tile[] attachedTiles, bool isFirstClick, InputEventArgs e)
        {
            if (!e.canInteract) return;
            var pt = GetPoolTileByTile(tile);
            if (pt == null) return;
            // XOR flips only the Selected bit, so a second click deselects the tile.
            pt.state ^= PoolTile.State.Selected;
            // Sound and notification happen only when a listener is attached.
            if (onTileSelected != null)
            {
                var selected = pt.HasState(PoolTile.State.Selected);
                // 播放点击声音
                if (MJSchoolAudioSourceManager.Instance != null)
                {
                    // A raised tile plays the click-up sound and a lowered one plays click-down.
                    if (selected)
                    {
                        MJSchoolAudioSourceManager.Instance.PlayClickUp();
                    }
                    else
                    {
                        MJSchoolAudioSourceManager.Instance.PlayClickDown();
                    }
                }

                onTileSelected(pt.code, selected);
            }
        }

        public void OnTouchBegin(Tile tile, out Tile[] attachedTiles, InputEventArgs e)
        {
            attachedTiles = null;
        }

        public void OnDragStart(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e)
        {
        }

        public void OnDragging(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e)
        {
        }

        public void OnDragCancel(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e)
        {
        }

        public void OnDragFinish(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e)
        {
        }

        #endregion

        public IEnumerator ShowHelpArrowsCo(int[] answerCodes)
        {
            // Waits frame by frame until the spawn animation ends, so arrows are not created on
            // tiles still popping in.
            while (_isSpawning)
            {
                yield return null;
            }

            foreach (var code in answerCodes)
            {
                // Codes not in the pool are skipped.
                var pt = GetPoolTileByCode(code);
                if (pt != null)
                {
                    pt.MakeHelpArrow();
                }
            }
        }

        [Cheers.ClickMe]
        private void TestCreateCSMJ()
        {
            // Spawns the full range 1 to 27.
            Spawn(
                1,
                27
            );
        }

        [Cheers.ClickMe]
        private void TestCreateCSMJSubset()
        {
            // Spawns 1 to 27 but leaves tiles 10 and 20 out of the animation.
            Spawn(
                1,
                27,
                10,
                20
            );
        }
    }
}
