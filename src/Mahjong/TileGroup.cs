/*
 * Models a claimed meld of tiles from a hand and computes where those tiles lie. CreateGroup picks
 * the subclass from GroupType, Init checks the tile count against Size and stamps the group id on
 * each tile, and Sort then orders them. CalculateTileTransforms turns the group into per-tile
 * positions and rotations along the hand, advancing a shared x cursor so that successive groups
 * sit side by side.
 */
using System;

using System.Linq;

using UnityEngine;

namespace Mahjong
{
    public abstract class TileGroup
    {
        public static TileGroup CreateGroup(Tile[] tiles, GroupType type, TileHand hand, int groupId)
        {
            TileGroup group;
            switch (type)
            {
                case GroupType.Peng:
                {
                    group = new PengTileGroup();
                    break;
                }
                case GroupType.GangShown:
                case GroupType.GangHidden:
                {
                    // Both gang types share one class, and isShown changes their status and
                    // rotation during layout.
                    group = new GangTileGroup(type == GroupType.GangShown);

                    break;
                }
                case GroupType.Eat:
                {
                    group = new EatTileGroup();
                    break;
                }
                default:
                    // Any other GroupType throws before a group is created.
                    throw new Exception("未知的操作类型: " + type);
            }

            group.Init(tiles, hand, groupId);
            group.Sort();

            return group;
        }

        protected void Init(Tile[] tiles, TileHand hand, int groupId)
        {
            // A wrong count throws with the group type, the expected size, the given count and
            // each tile's text.
            if (!CheckTileCount(tiles))
            {
                var tilesStr = "null";
                if (tiles != null)
                {
                    var strs = tiles.Select(t => t.ToString());
                    tilesStr = string.Join(",", strs.ToArray());
                }

                throw new Exception(string.Format("{0}只接受{1}张牌，传了{2}张牌，牌面为：{3}",
                    GetType().Name,
                    Size,
                    tiles.Length, tilesStr));
            }

            this.tiles = tiles;
            this.hand = hand;
            GroupId = groupId;

            // The id makes Tile.IsGrouped true when it is positive.
            foreach (var t in tiles)
            {
                t.GroupId = groupId;
            }
        }

        protected virtual void Sort()
        {
            // Orders tiles by code, and equal codes by their index in the hand, so identical tiles
            // keep their left-to-right order.
            Array.Sort(tiles, (a, b) =>
             {
                 // code相同则hand中的位置较左的排前面
                 var code = a.Code - b.Code;
                 if (code == 0)
                 {
                     code = hand.IndexOfTile(a) - hand.IndexOfTile(b);
                 }

                 return code;
             });
        }

        private bool CheckTileCount(Tile[] tiles)
        {
            return tiles.Length == Size;
        }

        public abstract int Size { get; }

        public Tile[] tiles;

        public TileHand hand;
        public int GroupId;

        /// <summary>
        /// xPos goes in and comes out: each tile is placed at its current value, and it grows by
        /// one tile width per tile, so the caller can pass the same variable on to the next group.
        /// Every tile's Status becomes Laid.
        /// </summary>
        public virtual TileTransform[] CalculateTileTransforms(ref float xPos)
        {
            var tileTsList = new TileTransform[Size];
            for (var i = 0; i < tileTsList.Length; ++i)
            {
                var tile = tiles[i];
                tile.Status = TileStatus.Laid;
                var tileTs = new TileTransform
                {
                    tile = tile,
                    position = hand.CalcTileLocalPosition(tile, true, false, false, xPos),
                    rotation = hand.CalcTileRotation(true),
                    scale = Vector3.one
                };
                tileTsList[i] = tileTs;

                xPos += TileManager.Instance.TileSize.x;
            }

            return tileTsList;
        }
    }

    /// <summary>
    /// 碰牌组
    /// </summary>
    public class PengTileGroup : TileGroup
    {
        public override int Size => 3;
    }

    /// <summary>
    /// 吃牌组
    /// </summary>
    public class EatTileGroup : TileGroup
    {
        public override int Size => 3;

        /// <summary>
        /// No sorting takes place: the first two tiles swap and the third stays, so [a, b, c]
        /// becomes [b, a, c].
        /// </summary>
        protected override void Sort()
        {
            var tmp = tiles[0];
            tiles[0] = tiles[1];
            tiles[1] = tmp;
        }
    }

    /// <summary>
    /// 杠（明杠or暗杠）牌组
    /// </summary>
    public class GangTileGroup : TileGroup
    {
        public bool isShown;
        public override int Size => 4;

        public GangTileGroup(bool isShown)
        {
            this.isShown = isShown;
        }

        /// <summary>
        /// 在基础欧拉角上再绕x轴旋转xAngleOffset。
        /// </summary>
        private Quaternion CalcLaidRotation(Vector3 baseEulerAngle, float xAngleOffset)
        {
            // The offset is applied after the base rotation, about the tile's local x axis.
            return Quaternion.Euler(baseEulerAngle) * Quaternion.Euler(Vector3.right * xAngleOffset);
        }

        public override TileTransform[] CalculateTileTransforms(ref float xPos)
        {
            var tileTsList = new TileTransform[Size];
            var firstCenterPos = Vector3.zero;
            for (var i = 0; i < tileTsList.Length; ++i)
            {
                var tile = tiles[i];
                TileTransform tileTs;
                // Only the first three tiles advance xPos, so a gang takes up three tile widths.
                if (i < 3)
                {
                    // 前三张陈列在hand tile的tail
                    tile.Status = isShown ? TileStatus.Shown : TileStatus.Laid;
                    // A shown gang uses status Shown and base x rotation -90, while a hidden one
                    // uses status Laid and +90.
                    tileTs = new TileTransform
                    {
                        position = hand.CalcTileLocalPosition(tile, true, false, false, xPos),
                        rotation = isShown
                            ? CalcLaidRotation(new Vector3(-90, -180, 0), hand.LaidAngleOffset)
                            : CalcLaidRotation(new Vector3(90, -180, 0), hand.LaidAngleOffset),
                        scale = Vector3.one,
                    };

                    // 叠放在前三张Tile上的第四张Tile的pos是中间那张的位置
                    if (i == 1)
                    {
                        // Records the middle tile's position (index 1) for stacking the fourth
                        // tile.
                        firstCenterPos = tileTs.position;
                    }

                    xPos += TileManager.Instance.TileSize.x;
                }
                else
                {
                    // 第四张伏于前三张之上
                    tile.Status = TileStatus.Laid;
                    // The fourth tile sits one TileSize.z above the middle tile, always with
                    // status Laid and the -90 rotation.
                    tileTs = new TileTransform
                    {
                        position = firstCenterPos + Vector3.up * TileManager.Instance.TileSize.z,
                        rotation = CalcLaidRotation(new Vector3(-90, -180, 0), hand.LaidAngleOffset),
                        scale = Vector3.one
                    };
                }

                tileTs.tile = tile;
                tileTsList[i] = tileTs;
            }

            return tileTsList;
        }
    }
}
