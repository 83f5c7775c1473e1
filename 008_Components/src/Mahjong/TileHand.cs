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

        public float arrangeDuration = 0.3f;

        /// <summary>
        /// 听牌状态
        /// </summary>
        public bool IsReadyToWin { get; set; }

        private readonly List<Tile> _tiles = new List<Tile>();
        private readonly List<TileGroup> _groups = new List<TileGroup>();
        private int _lastGroupId;

        public IEnumerable<Tile> tiles => _tiles;

        public IEnumerable<TileGroup> Groups => _groups;

        public IEnumerable<Tile> UngroupedTiles => _tiles.Where(t => !t.IsGrouped);

        public int IndexOfTile(Tile tile)
        {
            return _tiles.IndexOf(tile);
        }

        public void Clear()
        {
            foreach (var t in _tiles)
            {
                if (t == null)
                    continue;
                if (Application.isPlaying)
                    Destroy(t.gameObject);
                else
                    DestroyImmediate(t.gameObject);
            }
            _tiles.Clear();
            _groups.Clear();
            _lastGroupId = 0;
        }

        /// <summary>
        /// 创建tileCount张牌（牌码为0，即牌背）
        /// </summary>
        public void CreateHand(bool isArranged = true)
        {
            Clear();
            for (int i = 0; i < tileCount; i++)
            {
                var tile = Instantiate(TileManager.Instance.TilePrefab);
                tile.transform.SetParent(transform, false);
                tile.Status = isSelf ? TileStatus.Stand : TileStatus.Concealed;
                _tiles.Add(tile);
            }
            if (isArranged)
                SortAndArrange(false);
        }

        /// <summary>
        /// 按牌码创建手牌，并立即排好
        /// </summary>
        public void CreateHand(int[] codes)
        {
            tileCount = codes.Length;
            CreateHand(false);
            for (int i = 0; i < codes.Length; i++)
            {
                _tiles[i].Code = codes[i];
            }
            SortAndArrange(false);
        }

        /// <summary>
        /// 从未成组的牌中取出tileCodes.Length张，设为这些牌码并组成牌组
        /// </summary>
        public TileGroup AddGroup(int[] tileCodes, GroupType type)
        {
            var groupTiles = UngroupedTiles.Take(tileCodes.Length).ToArray();
            for (int i = 0; i < groupTiles.Length; i++)
            {
                groupTiles[i].Code = tileCodes[i];
            }
            var group = TileGroup.CreateGroup(groupTiles, type, this, ++_lastGroupId);
            _groups.Add(group);
            return group;
        }

        /// <summary>
        /// 未成组的牌按牌码排序（同码的保持原先的先后），牌组按组成的先后跟在后面
        /// </summary>
        public void SortAndArrange(bool isAnim = true, float duration = -1f)
        {
            var ungrouped = UngroupedTiles.OrderBy(t => t.Code).ThenBy(IndexOfTile).ToList();
            var grouped = _groups.SelectMany(g => g.tiles).ToList();
            _tiles.Clear();
            _tiles.AddRange(ungrouped);
            _tiles.AddRange(grouped);

            if (duration < 0)
                duration = arrangeDuration;

            var tileWidth = TileManager.Instance.TileSize.x;
            var xPos = 0f;
            var transforms = new List<TileTransform>();
            foreach (var tile in ungrouped)
            {
                transforms.Add(new TileTransform
                {
                    tile = tile,
                    position = CalcTileLocalPosition(tile, false, false, false, xPos),
                    rotation = CalcTileRotation(false),
                    scale = Vector3.one
                });
                xPos += tileWidth;
            }
            xPos += tileWidth * groupGap;
            foreach (var group in _groups)
            {
                transforms.AddRange(group.CalculateTileTransforms(ref xPos));
            }

            foreach (var ts in transforms)
            {
                var tf = ts.tile.transform;
                tf.localScale = ts.scale;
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
        }

        /// <summary>
        /// 牌在手牌中的本地位置：xPos为沿x轴的位置，陈列的牌平放，立着的牌竖直；
        /// 摸到的牌与其余的牌隔开半张牌宽，选中的牌抬起四分之一牌高。
        /// </summary>
        public Vector3 CalcTileLocalPosition(Tile tile, bool isLaid, bool isDrawn, bool isSelected, float xPos)
        {
            var size = TileManager.Instance.TileSize;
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
