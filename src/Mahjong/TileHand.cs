/*
 * Keeps one seat's tiles as children of this transform in a single list, tracks which of them form
 * groups and which were just drawn, and poses them along the local x axis. CreateHand, AddTile,
 * AddGroup, ReplaceGroup and the Pick methods change which tiles belong, their order or their
 * codes. None of them moves a tile on screen. SortAndArrange rebuilds the list order and then
 * calls ArrangeTiles, which computes each tile's pose and moves it, animated or at once. Code 0 is
 * a face-down tile, so other seats get their codes written into tiles as those tiles are revealed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// 一家的手牌：立着的未成组的牌，和陈列在其后的碰、吃、杠牌组。
    /// Tiles are children of this transform and are laid out along its local x axis.
    /// </summary>
    public class TileHand : MonoBehaviour
    {
        /// <summary>
        /// 是否是自己的手牌
        /// </summary>
        public bool isSelf;

        /// <summary>
        /// CreateHand makes this many tiles.
        /// </summary>
        public int tileCount = 13;

        /// <summary>
        /// 陈列的牌绕x轴额外旋转的角度
        /// </summary>
        public float LaidAngleOffset;

        /// <summary>
        /// 未成组的牌与牌组之间的间隔（牌宽的倍数）
        /// </summary>
        public float groupGap = 0.5f;

        /// <summary>
        /// Seconds used by ArrangeTiles when it is given a negative duration; UnselectTiles passes
        /// it directly.
        /// </summary>
        public float arrangeDuration = 0.3f;

        /// <summary>
        /// 听牌状态
        /// </summary>
        public bool IsReadyToWin { get; set; }

        /// <summary>
        /// The seat of this hand; Hands sets it from the hand's place in its list.
        /// </summary>
        [NonSerialized] public WindDirection localDirection;

        /// <summary>
        /// Holds grouped and ungrouped tiles alike; the order of its ungrouped tiles is the order
        /// in which the standing tiles are laid out.
        /// </summary>
        private readonly List<Tile> _tiles = new List<Tile>();
        /// <summary>
        /// Kept in order of creation, which is the order ArrangeTiles lays the groups out in;
        /// ReplaceGroup re-adds a group at the end.
        /// </summary>
        private readonly List<TileGroup> _groups = new List<TileGroup>();
        /// <summary>
        /// Tiles just drawn: they stand apart at the end of the standing tiles until they are
        /// played, grouped or cleared.
        /// </summary>
        private readonly List<Tile> _drawnTiles = new List<Tile>();
        /// <summary>
        /// Pre-incremented in MakeGroup, so the first group gets id 1 and 0 is left for tiles
        /// outside any group; Clear resets it.
        /// </summary>
        private int _lastGroupId;

        public IEnumerable<Tile> tiles => _tiles;

        public IEnumerable<TileGroup> Groups => _groups;

        /// <summary>
        /// Filtered afresh on every enumeration; callers that change _tiles while using the result
        /// take a ToList copy first.
        /// </summary>
        public IEnumerable<Tile> UngroupedTiles => _tiles.Where(t => !t.IsGrouped);

        public int IndexOfTile(Tile tile)
        {
            // Gives -1 for a tile not in the hand; SortAndArrange uses it as the tie-break between
            // equal codes.
            return _tiles.IndexOf(tile);
        }

        public void Clear()
        {
            foreach (var t in _tiles)
            {
                if (t == null)
                    continue;
                // Destroy is deferred and is only allowed in play mode, so edit mode destroys at
                // once.
                if (Application.isPlaying)
                    Destroy(t.gameObject);
                else
                    DestroyImmediate(t.gameObject);
            }
            _tiles.Clear();
            _groups.Clear();
            _drawnTiles.Clear();
            _lastGroupId = 0;
        }

        /// <summary>
        /// 创建tileCount张牌（牌码为0，即牌背）
        /// </summary>
        public void CreateHand(bool isArranged = true)
        {
            // Clearing first means the hand ends with exactly tileCount fresh tiles, and old ones
            // are destroyed.
            Clear();
            for (int i = 0; i < tileCount; i++)
            {
                var tile = Instantiate(TileManager.Instance.TilePrefab);
                tile.transform.SetParent(transform, false);
                // The own hand stands; other seats' tiles are concealed.
                tile.Status = isSelf ? TileStatus.Stand : TileStatus.Concealed;
                _tiles.Add(tile);
            }
            // Passing false lets a caller set codes before sorting, as CreateHand(int[]) does.
            if (isArranged)
                SortAndArrange(false);
        }

        /// <summary>
        /// 按牌码创建手牌，并立即排好
        /// </summary>
        public void CreateHand(int[] codes)
        {
            // Overwritten so that later CreateHand(bool) calls make the same count.
            tileCount = codes.Length;
            CreateHand(false);
            // Codes are set before sorting because sorting orders by code; codes {5,2,5} end as
            // 2,5,5 with the two 5s in their given order.
            for (int i = 0; i < codes.Length; i++)
            {
                _tiles[i].Code = codes[i];
            }
            SortAndArrange(false);
        }

        /// <summary>
        /// 从未成组的牌中取出tileCodes.Length张（先取同码的，再取牌背），设为这些牌码并组成牌组
        /// </summary>
        public Tile[] AddGroup(int[] tileCodes, GroupType type)
        {
            // On another seat whose tiles are all face-down, codes {3,3,3} take three code-0 tiles
            // and rewrite them to 3.
            return MakeGroup(PickForGroup(tileCodes, null), type);
        }

        /// <summary>
        /// 吃、碰、明杠：别家的牌comeTile（已由AddTile收进手牌）和从未成组的牌中取出的
        /// handCodes.Length张一起组成牌组。comeTile放在第二张，吃牌组的排序（交换前两张）
        /// 后它在最前，其后是handCodes的牌。
        /// </summary>
        public Tile[] AddGroup(Tile comeTile, int[] handCodes, GroupType type)
        {
            // comeTile is excluded so it cannot be picked again as one of the hand tiles.
            var groupTiles = new List<Tile>(PickForGroup(handCodes, comeTile));
            // Index min(1, count): two picked tiles [a,b] become [a,come,b]; with nothing picked
            // the group is just [come].
            groupTiles.Insert(Mathf.Min(1, groupTiles.Count), comeTile);
            return MakeGroup(groupTiles.ToArray(), type);
        }

        /// <summary>
        /// 补杠：已有的牌组换成加上addTiles的新牌组
        /// </summary>
        public Tile[] ReplaceGroup(TileGroup group, Tile[] addTiles, GroupType type)
        {
            // The tiles get GroupId 0 before MakeGroup gives them a new id, and the new group goes
            // to the end of _groups.
            _groups.Remove(group);
            foreach (var t in group.tiles)
                t.GroupId = 0;
            return MakeGroup(group.tiles.Concat(addTiles).ToArray(), type);
        }

        public T[] FindGroups<T>(params int[] codes) where T : TileGroup
        {
            // Codes are compared sorted, so order is ignored but counts matter: {3,3,3} does not
            // match a four-tile group of 3s.
            return _groups.OfType<T>()
                .Where(g => g.tiles.Select(t => t.Code).OrderBy(c => c).SequenceEqual(codes.OrderBy(c => c)))
                .ToArray();
        }

        private Tile[] PickForGroup(int[] codes, Tile except)
        {
            var picked = new List<Tile>();
            foreach (var code in codes)
            {
                // Candidates are rebuilt for each code so a tile already picked is never picked
                // twice.
                var candidates = UngroupedTiles.Where(t => t != except && !picked.Contains(t)).ToList();
                // It prefers a tile with the same code, then a face-down one, then any ungrouped
                // tile; the chosen tile's code is overwritten.
                var tile = candidates.FirstOrDefault(t => t.Code == code)
                           ?? candidates.FirstOrDefault(t => t.Code == 0)
                           ?? candidates.FirstOrDefault();
                // Stops at the first code with no tile left, so the result can be shorter than
                // codes.
                if (tile == null)
                    break;
                tile.Code = code;
                picked.Add(tile);
            }
            return picked.ToArray();
        }

        private Tile[] MakeGroup(Tile[] groupTiles, GroupType type)
        {
            foreach (var t in groupTiles)
                _drawnTiles.Remove(t);
            var group = TileGroup.CreateGroup(groupTiles, type, this, ++_lastGroupId);
            _groups.Add(group);
            // This returns the group's own array, whose order CreateGroup sets.
            return group.tiles;
        }

        public void AddTile(Tile tile)
        {
            // Null tiles and tiles already in the hand are ignored.
            if (tile == null || _tiles.Contains(tile))
                return;
            // worldPositionStays true leaves the tile where it is, so an animated arrange moves it
            // from there. It is appended but not marked drawn; SetDrawnTiles does that.
            tile.transform.SetParent(transform, true);
            tile.atWind = localDirection;
            _tiles.Add(tile);
        }

        public void RemoveTile(Tile tile)
        {
            // The tile is neither destroyed nor reparented, and any group holding it is left
            // unchanged.
            _tiles.Remove(tile);
            _drawnTiles.Remove(tile);
        }

        #region 摸到的牌

        public void SetDrawnTiles(Tile[] tiles)
        {
            _drawnTiles.Clear();
            // This replaces the drawn set and drops nulls; drawn tiles outside _tiles are ignored
            // when laying out.
            _drawnTiles.AddRange(tiles.Where(t => t != null));
        }

        public bool IsDrawnTile(Tile tile)
        {
            return _drawnTiles.Contains(tile);
        }

        public void RemoveDrawnTile(Tile tile)
        {
            _drawnTiles.Remove(tile);
        }

        public void ClearDrawnTiles()
        {
            _drawnTiles.Clear();
        }

        /// <summary>
        /// 每个牌码在摸到的牌中找一张（找不到的位置为null）
        /// </summary>
        public Tile[] FindInDrawnTiles(int[] codes)
        {
            var found = new Tile[codes.Length];
            for (int i = 0; i < codes.Length; i++)
            {
                // found.Contains keeps one drawn tile from matching two codes: codes {7,7} with
                // one drawn 7 give [tile, null].
                found[i] = _drawnTiles.FirstOrDefault(t => t.Code == codes[i] && !found.Contains(t));
            }
            return found;
        }

        #endregion

        #region 找牌

        /// <summary>
        /// 未成组的牌中牌码为code的一张；returnDrawn为false时不取摸到的牌
        /// </summary>
        public Tile FindTile(int code, bool returnDrawn = true)
        {
            // With returnDrawn false, drawn tiles are skipped, so a standing tile of that code is
            // found.
            return UngroupedTiles.FirstOrDefault(t => t.Code == code && (returnDrawn || !_drawnTiles.Contains(t)));
        }

        public List<Tile> FindTilesByCode(int[] codes)
        {
            return UngroupedTiles.Where(t => codes.Contains(t.Code)).ToList();
        }

        /// <summary>
        /// 别家（牌背朝外）任取一张未成组的牌
        /// </summary>
        public Tile GetRandomTile()
        {
            var ungrouped = UngroupedTiles.ToList();
            if (ungrouped.Count == 0)
                return null;
            // The int overload of Random.Range excludes its maximum, so the index lies in [0,
            // Count).
            return ungrouped[UnityEngine.Random.Range(0, ungrouped.Count)];
        }

        /// <summary>
        /// 未成组的牌中倒数第indexFromLast + 1张
        /// </summary>
        public Tile GetLastTile(int indexFromLast)
        {
            // Drawn tiles count as the last tiles; with 5 ungrouped tiles, indexFromLast 1 gives
            // index 3, and anything out of range gives null.
            var ungrouped = OrderedUngrouped().ToList();
            var index = ungrouped.Count - 1 - indexFromLast;
            return index >= 0 && index < ungrouped.Count ? ungrouped[index] : null;
        }

        /// <summary>
        /// 自己的牌：按codes的顺序找出，移到未成组的牌的最前面
        /// </summary>
        public Tile[] PickUngroupedTilesBySequence(int[] codes)
        {
            var picked = PickByCodes(codes);
            foreach (var t in picked)
                _tiles.Remove(t);
            // The tiles move to the very front of _tiles. A later ArrangeTiles keeps that order,
            // but SortAndArrange sorts them back by code.
            _tiles.InsertRange(0, picked);
            return picked;
        }

        /// <summary>
        /// 自己的牌：找出codes的牌，挪到一起（在第一张找到的牌的位置）
        /// </summary>
        public Tile[] PickUngroupedTilesByAdjacent(int[] codes)
        {
            var picked = PickByCodes(codes);
            if (picked.Length == 0)
                return picked;
            // This is the smallest current index among the picked tiles; taking Min with the count
            // keeps the insert in range after removal. Tiles [a,x,b,y] with a and b picked become
            // [a,b,x,y].
            var at = picked.Min(t => _tiles.IndexOf(t));
            foreach (var t in picked)
                _tiles.Remove(t);
            _tiles.InsertRange(Mathf.Min(at, _tiles.Count), picked);
            return picked;
        }

        /// <summary>
        /// 别家的牌：从前往后取牌背朝外的牌，依次给上codes的牌码
        /// </summary>
        public Tile[] PickTilesOtherPlayerSequentially(int[] codes)
        {
            // Only face-down tiles are taken, front to back; if fewer exist, the remaining codes
            // are skipped.
            var picked = UngroupedTiles.Where(t => t.Code == 0).Take(codes.Length).ToArray();
            for (int i = 0; i < picked.Length; i++)
                picked[i].Code = codes[i];
            return picked;
        }

        private Tile[] PickByCodes(int[] codes)
        {
            var picked = new List<Tile>();
            foreach (var code in codes)
            {
                // Codes with no match are skipped; tiles keep their codes, and each tile is picked
                // at most once.
                var tile = UngroupedTiles.FirstOrDefault(t => t.Code == code && !picked.Contains(t));
                if (tile != null)
                    picked.Add(tile);
            }
            return picked.ToArray();
        }

        #endregion

        /// <summary>
        /// 吃牌后，备选的吃法不再提示：选中的牌放回
        /// </summary>
        public void SetEatPlans()
        {
            // Re-laying out without animation drops the raised tile, since ArrangeTiles always
            // places tiles unselected.
            UnselectTiles(false, false);
        }

        /// <summary>
        /// 杠、补后，备选的杠法不再提示：选中的牌放回
        /// </summary>
        public void SetGangBuPlan()
        {
            UnselectTiles(false, false);
        }

        /// <summary>
        /// 选中（抬起）的牌放回原位
        /// </summary>
        public void UnselectTiles(bool isAnim, bool forceRearrange)
        {
            // Selected tiles drop back because ArrangeTiles computes every position with
            // isSelected false.
            ArrangeTiles(isAnim, arrangeDuration, null, forceRearrange);
        }

        /// <summary>
        /// 未成组的牌按牌码排序（同码的保持原先的先后），摸到的牌隔开放在其后，牌组按组成的先后跟在后面
        /// </summary>
        public void SortAndArrange(bool isAnim = true, float duration = -1f, Action onComplete = null, bool forceRearrange = false)
        {
            // Only tiles not drawn are sorted, with ties kept in current order. ToList runs now
            // because _tiles is cleared below and the lazy query would then see it empty.
            var ungrouped = UngroupedTiles.Where(t => !_drawnTiles.Contains(t))
                .OrderBy(t => t.Code).ThenBy(IndexOfTile).ToList();
            // Drawn tiles follow in draw order and are not sorted.
            ungrouped.AddRange(_drawnTiles.Where(t => _tiles.Contains(t) && !t.IsGrouped));
            // Grouped tiles follow by group in order of creation.
            var grouped = _groups.SelectMany(g => g.tiles).ToList();
            _tiles.Clear();
            _tiles.AddRange(ungrouped);
            _tiles.AddRange(grouped);
            ArrangeTiles(isAnim, duration, onComplete, forceRearrange);
        }

        public IEnumerator SortAndArrangeCo(bool isAnim, float duration)
        {
            SortAndArrange(isAnim, duration);
            // It only waits when animating with a positive duration; the default -1 returns at
            // once.
            if (isAnim && duration > 0)
                yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// 按现有的先后排好（不排序）：立着的牌、隔开的摸到的牌、牌组。forceRearrange为false时，
        /// 已在原位的牌不动。
        /// </summary>
        public void ArrangeTiles(bool isAnim = true, float duration = -1f, Action onComplete = null, bool forceRearrange = false)
        {
            if (duration < 0)
                duration = arrangeDuration;

            var tileWidth = TileManager.Instance.TileSize.x;
            var xPos = 0f;
            var transforms = new List<TileTransform>();
            // Each tile advances xPos one width. The drawn offset is added in
            // CalcTileLocalPosition, so with 13 standing tiles and 1 drawn, the drawn tile sits at
            // 13.5 widths.
            foreach (var tile in OrderedUngrouped())
            {
                var isLaid = tile.Status == TileStatus.Laid;
                transforms.Add(new TileTransform
                {
                    tile = tile,
                    position = CalcTileLocalPosition(tile, isLaid, _drawnTiles.Contains(tile), false, xPos),
                    rotation = CalcTileRotation(isLaid),
                    scale = Vector3.one
                });
                xPos += tileWidth;
            }
            // With that hand, and groupGap 0.5, groups start at 14.5 widths.
            xPos += tileWidth * groupGap;
            foreach (var group in _groups)
            {
                // Each group adds its tiles' poses and advances xPos by ref so the next group
                // follows it.
                transforms.AddRange(group.CalculateTileTransforms(ref xPos));
            }

            foreach (var ts in transforms)
            {
                var tf = ts.tile.transform;
                // Scale is always reset, even for tiles that are skipped below.
                tf.localScale = ts.scale;
                // Unity's Vector3 and Quaternion equality is approximate, so tiles already in
                // place are not tweened again unless forced.
                if (!forceRearrange && tf.localPosition == ts.position && tf.localRotation == ts.rotation)
                    continue;
                if (isAnim)
                {
                    tf.DOLocalMove(ts.position, duration);
                    tf.DOLocalRotateQuaternion(ts.rotation, duration);
                }
                else
                {
                    tf.localPosition = ts.position;
                    tf.localRotation = ts.rotation;
                }
            }

            // When animating, onComplete fires after duration through a DOTween sequence, even if
            // no tile moved.
            if (onComplete != null)
            {
                if (isAnim)
                    DOTween.Sequence().AppendInterval(duration).AppendCallback(() => onComplete());
                else
                    onComplete();
            }
        }

        /// <summary>
        /// 立着的牌在前，摸到的牌在后
        /// </summary>
        private IEnumerable<Tile> OrderedUngrouped()
        {
            // Lazy, and in the order ArrangeTiles and GetLastTile rely on: standing tiles first,
            // drawn tiles last.
            return UngroupedTiles.Where(t => !_drawnTiles.Contains(t))
                .Concat(_drawnTiles.Where(t => _tiles.Contains(t) && !t.IsGrouped));
        }

        /// <summary>
        /// 牌在手牌中的本地位置：xPos为沿x轴的位置，陈列的牌平放，立着的牌竖直；
        /// 摸到的牌与其余的牌隔开半张牌宽，选中的牌抬起四分之一牌高。
        /// </summary>
        public Vector3 CalcTileLocalPosition(Tile tile, bool isLaid, bool isDrawn, bool isSelected, float xPos)
        {
            var size = TileManager.Instance.TileSize;
            // Height is half the tile's z size when laid and half its y size when standing; with
            // size y 1, a standing tile sits at 0.5 and a selected one at 0.75.
            var pos = new Vector3(xPos, isLaid ? size.z * 0.5f : size.y * 0.5f, 0);
            if (isDrawn)
                pos.x += size.x * 0.5f;
            if (isSelected)
                pos.y += size.y * 0.25f;
            return pos;
        }

        /// <summary>
        /// 陈列的牌面朝上（再绕x轴转LaidAngleOffset），立着的牌面朝手牌的主人
        /// </summary>
        public Quaternion CalcTileRotation(bool isLaid)
        {
            if (isLaid)
                return Quaternion.Euler(new Vector3(-90, -180, 0)) * Quaternion.Euler(Vector3.right * LaidAngleOffset);
            return Quaternion.Euler(new Vector3(0, -180, 0));
        }
    }
}
