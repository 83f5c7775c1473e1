/*
 * Represents one mahjong tile in the scene. It stores the tile's category and rank, and draws the
 * matching face by rewriting the UVs of its own mesh copy so that four groups of vertices sample
 * one cell of the texture atlas that TileManager currently has active. Setting Code decodes the
 * value through TilePrettyValue and redraws the face at once, and Start redraws it again. The
 * component looks up its child renderer, mesh filter and box collider on first use and caches
 * them. Awake records the collider's starting shape for later offsets, and other members give
 * material access by slot flag and a toggle for the optional win-ready effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cheers;
using Components.Attributes;
using DG.Tweening;
using UnityEngine;

namespace Mahjong
{
    /// <summary>
    /// 筒子、条子、万子三类花色依次编号，编号大小为由小至大。
    /// <para> （例如“条子8”大于“条子3”，"条子8"在字符串中的表示方式为“Tiao8”，"条子3"的表示方式为“Tiao3”）</para>
    /// 所有的序数牌从编号最小的一方开始，第二张编号比第一张大1，第三张又比第二张大1，依次类推
    /// </summary>
    public class Tile : MonoBehaviour
    {
        /// <summary>
        /// Each flag's bit position equals the index of its material in the renderer's material
        /// array, and GetMaterial and SetMaterial rely on this. COUNT is the number of slots and
        /// serves as the loop bound in SetMaterial.
        /// </summary>
        [Flags]
        public enum MaterialSlots
        {
            Face = 1 << 0,
            FaceBorder = 1 << 1,
            Back = 1 << 2,
            Ring = 1 << 3,
            COUNT = 4,
        }

        /// <summary>
        /// Optional effect object: Awake hides it and ToggleWinReadyFx does nothing when it is
        /// missing.
        /// </summary>
        [AllowNone] [SerializeField] private GameObject _winReadyFx;
        [AllowNone] [SerializeField] private GameObject _rootFx;

        private const float cfColliderRatio = 0.4f;

        public TileStatus Status;
        public int GroupId;
        public WindDirection atWind;
        public TileCategory Category;
        public int SuitRank; // range: [0, 9]，0表示category不是序数牌

        #region 属性和字段

        public GameObject RootFx => _rootFx;

        private object _ctx;

        /// <summary>
        /// A null value is ignored, so a stored context can be replaced but not cleared through
        /// this property.
        /// </summary>
        public object context
        {
            set
            {
                if (value == null)
                {
                    return;
                }

                _ctx = value;
            }
            get { return _ctx; }
        }

        /// <summary>
        /// 以两位数表示牌型，例如：二万是12，四条是74。
        /// <para>0作为牌背的编号</para>
        /// </summary>
        public int Code
        {
            // The getter re-encodes from Category and SuitRank, so Code follows those fields even
            // when they are assigned directly.
            set
            {
                var tilePrettyValue = new TilePrettyValue(value);
                Category = tilePrettyValue.category;
                SuitRank = tilePrettyValue.suitRank;
                SetFace();
            }
            get { return new TilePrettyValue(Category, SuitRank).code; }
        }

        private Vector3 _tileSize = Vector3.zero;

        /// <summary>
        /// Measured once from the child renderer's world-space bounds, so it reflects the tile's
        /// scale and rotation at the first read. Zero marks "not yet measured", so a renderer with
        /// zero-sized bounds is measured again on every read.
        /// </summary>
        public Vector3 TileSize
        {
            get
            {
                if (_tileSize == Vector3.zero)
                {
                    var renderer = GetComponentInChildren<MeshRenderer>();
                    _tileSize = renderer.bounds.size;
                }

                return _tileSize;
            }
        }

        private MeshRenderer _renderer = null;

        public MeshRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                {
                    _renderer = GetComponentInChildren<MeshRenderer>();
                }

                return _renderer;
            }
        }

        private MeshFilter _meshFilter = null;

        private MeshFilter MeshFilter
        {
            get
            {
                if (_meshFilter == null)
                {
                    _meshFilter = GetComponentInChildren<MeshFilter>();
                }

                return _meshFilter;
            }
        }

        /// <summary>
        /// SetFace gives every vertex index listed here the upper-left UV corner, and the next
        /// three arrays do the same for the other corners.
        /// </summary>
        private readonly int[] _upperLeftVertexIndices = new[]
        {
            22, 33, 21, 63, 32, 61, 62, 18, 28, 25, 24, 10, 27, 26, 23, 11
        };

        private readonly int[] _upperRightVertexIndices = new[]
        {
            35, 50, 34, 55, 49, 57, 56, 31, 41, 38, 37, 29, 40, 39, 36, 30
        };

        private readonly int[] _lowerLeftVertexIndices = new[]
        {
            16, 20, 15, 60, 19, 58, 59, 12, 9, 6, 5, 1, 8, 7, 4, 0
        };

        private readonly int[] _lowerRightVertexIndices = new[]
        {
            17, 14, 51, 54, 13, 52, 53, 48, 2, 46, 45, 43, 3, 47, 44, 42
        };

        private BoxCollider _collider = null;

        private BoxCollider Collider
        {
            get
            {
                if (_collider == null)
                {
                    _collider = GetComponentInChildren<BoxCollider>();
                }

                return _collider;
            }
        }

        /// <summary>
        /// Captured in Awake. SetColliderOffset always starts from these values, so repeated calls
        /// replace the offset instead of adding to it.
        /// </summary>
        private Vector3 _originalColliderCenter;
        private Vector3 _originalColliderSize;

        public Transform MeshTransform => Renderer.transform;
        public TileHand ParentHand => transform.parent.GetComponent<TileHand>();

        public bool IsInSelfHand
        {
            get
            {
                var hand = ParentHand;
                return hand != null && hand.isSelf;
            }
        }

        public bool IsDiscarded => transform.parent.GetComponent<DiscardArea>() != null;
        public bool IsGrouped => GroupId > 0;
        public bool Interactable { set { } }
        public int sortingOrder = -1;
        public System.Action OnClick;

        #endregion

        private void Awake()
        {
            // fx要默认隐藏
            if (_winReadyFx)
            {
                _winReadyFx.SetActive(false);
            }

            _originalColliderCenter = Collider.center;
            _originalColliderSize = Collider.size;

            Interactable = false;
        }

        private void Start()
        {
            SetFace();
        }

        /// <summary>
        /// Reading MeshFilter.mesh in SetFace gives this tile its own mesh copy, which is not
        /// shared with other tiles, so OnDestroy destroys it explicitly.
        /// </summary>
        private Mesh _meshInstance = null;

        private void OnDestroy()
        {
            if (_meshInstance != null)
            {
                Destroy(_meshInstance);
            }
        }

        /// <summary>
        /// 通过Code显示正面图案
        /// </summary>
        [ContextMenu("SetFace")]
        public void SetFace()
        {
            var mesh = MeshFilter.mesh;
            _meshInstance = mesh;
            var uvlist = new List<Vector2>();
            mesh.GetUVs(0, uvlist); // 0是主贴图，对应store standard shader的albedo

            // A mesh with no UVs in channel 0 keeps its face unchanged, and the atlas texture is
            // not assigned either.
            if (uvlist.Count == 0)
            {
                return;
            }

            var setting = TileManager.Instance.ActiveTextureSetting;
            // This writes to the shared material at index 1, so every renderer using that material
            // shows the same atlas.
            Renderer.sharedMaterials[1].mainTexture = setting.texture;

            // The cell index starts at the category's enum value minus one. For a suit tile with a
            // positive rank, rank minus one is added, so consecutive ranks of a suit fill
            // consecutive cells.
            var base1DIndex = (int) Category - 1 + (IsSuitTile(this) && SuitRank > 0 ? SuitRank - 1 : 0);
            // Row-major split: with tileTexColCount 9 and base1DIndex 20, texRow is 2 and texCol
            // is 20 - 18 = 2.
            var texRow = base1DIndex / setting.tileTexColCount;
            var texCol = base1DIndex - texRow * setting.tileTexColCount;
            var tileWidth = 1f / setting.tileTexColCount;
            var tileHeight = 1f / setting.tileTexRowCount;
            // Margins are set as fractions of one cell and are converted here to UV units.
            var xMargin = setting.tileTexMarginX * tileWidth;
            var topMargin = setting.tileTexMarginTop * tileHeight;
            var bottomMargin = setting.tileTexMarginBottom * tileHeight;
            // uv with left margin and right margin considered
            float uvLeft = tileWidth * texCol;
            // uvRight is taken before uvLeft is shifted, so both sides are inset by xMargin. With
            // 10 columns, margin 0.05 and texCol 3, the cell spans 0.305 to 0.395.
            float uvRight = uvLeft + tileWidth - xMargin;
            uvLeft += xMargin;
            // uv with top margin and bottom margin considered
            float uvTop = tileHeight * texRow;
            // Rows are counted from the top of the atlas while UV v grows upward, which is why the
            // calls below use 1 minus the value.
            float uvBottom = uvTop + tileHeight - bottomMargin;
            uvTop += topMargin;
            SetUV(uvlist, _upperLeftVertexIndices, new Vector2(uvLeft, 1f - uvTop));
            SetUV(uvlist, _upperRightVertexIndices, new Vector2(uvRight, 1f - uvTop));
            SetUV(uvlist, _lowerLeftVertexIndices, new Vector2(uvLeft, 1f - uvBottom));
            SetUV(uvlist, _lowerRightVertexIndices, new Vector2(uvRight, 1f - uvBottom));
            // The edited list has to be written back, because changes to uvlist alone never reach
            // the mesh.
            mesh.SetUVs(0, uvlist);
        }

        /// <summary>
        /// Gives the same UV to each listed vertex, ignoring indices at or beyond the list's
        /// length.
        /// </summary>
        private void SetUV(List<Vector2> uvlist, int[] viList, Vector2 uv)
        {
            foreach (var vi in viList)
            {
                if (vi < uvlist.Count)
                {
                    uvlist[vi] = uv;
                }
            }
        }

        /// <summary>
        /// Only these three categories treat SuitRank as meaningful; SetFace and ToString use this
        /// check to decide whether the rank counts.
        /// </summary>
        private static bool IsSuitTile(Tile tile)
        {
            return tile.Category == TileCategory.Tong || tile.Category == TileCategory.Tiao ||
                   tile.Category == TileCategory.Wan;
        }

        // 可修正觉得手牌中哪个牌离底边太近的问题
        public void SetColliderOffset(float yOffset)
        {
            // The offset is first scaled to 40%. The center moves down by half of that while the
            // size grows by all of it, so the top face stays put and the bottom face extends:
            // yOffset 1 makes the box 0.4 taller, reaching 0.4 further down.
            yOffset *= cfColliderRatio;
            Collider.center = _originalColliderCenter + Vector3.down * yOffset * 0.5f;
            Collider.size = _originalColliderSize + Vector3.up * yOffset;
        }

        public void ToggleWinReadyFx(bool isOn)
        {
            if (_winReadyFx == null)
            {
                return;
            }

            _winReadyFx.SetActive(isOn);
        }

        public override string ToString()
        {
            // Gives text such as Tiao3 followed by the code in parentheses; non-suit categories
            // print no rank.
            return $"{Category}{(IsSuitTile(this) ? SuitRank.ToString() : "")}({Code})";
        }

        #region 接口

        /// <summary>
        /// 获取mesh由slot指定的材质
        /// </summary>
        public Material GetMaterial(MaterialSlots slot)
        {
            // A base-2 logarithm turns the flag into an array index, so a single flag maps
            // cleanly: Face 1 gives 0 and Ring 8 gives 3.
            return Renderer.sharedMaterials[(int) Mathf.Log((int) slot, 2)];
        }

        /// <summary>
        /// 设置mesh由slotFlags指定的部分为mat指定的材质
        /// </summary>
        public void SetMaterial(Material mat, MaterialSlots slotFlags, bool shared = true)
        {
            // The fetched array is edited and then assigned back, because changing its elements
            // does not update the renderer. With shared false, Renderer.materials gives this
            // renderer its own material instances.
            var materials = shared ? Renderer.sharedMaterials : Renderer.materials;
            for (int i = 0; i < (int) MaterialSlots.COUNT; ++i)
            {
                var slotFlag = 1 << i;
                // A slot is replaced only when its bit is set, so Face | Back replaces indices 0
                // and 2 and leaves the rest.
                var isPartOf = (slotFlags & ((MaterialSlots) slotFlag)) == ((MaterialSlots) slotFlag);
                if (isPartOf)
                {
                    materials[i] = mat;
                }
            }

            if (shared)
            {
                Renderer.sharedMaterials = materials;
            }
            else
            {
                Renderer.materials = materials;
            }
        }

        public Material[] GetMaterials() => Renderer.sharedMaterials;

        public void SetMaterials(Material[] mats) => Renderer.materials = mats;

        #endregion

        #region TEST

        [ClickMe]
        private void TestSetEnable()
        {
            Interactable = true;
        }

        [ClickMe]
        private void TestSetDisable()
        {
            Interactable = false;
        }

        [ClickMe("Show Index In Tile Manager")]
        public void ShowIndexInTileMgr() { }

        #endregion
    }
}
