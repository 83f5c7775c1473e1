/*
 * Draws one piece of the versus screen as a solid-colored custom mesh and lays out an avatar image
 * and a screen-sized background under it. RebuildPiece takes the piece's vertices and triangle
 * indices and centers the RectTransform on their bounding box. It stores the vertices relative to
 * that center and marks the graphic dirty, so OnPopulateMesh emits them. The avatar and background
 * layout is reapplied on Start, on each rebuild and whenever their setters run, in the editor as
 * well as at runtime.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Cheers;

namespace Components.UI.VersusScreen
{
    [ExecuteInEditMode]
    public class VersusPiece : Graphic
    {
        [SerializeField] Texture avatarTexture;
        [SerializeField] [FlagEnum] VersusDecorations _decorations = VersusDecorations.All;
        [SerializeField] Image _background;
        [SerializeField] public RawImage _avatar;
        [SerializeField] Vector2 _avatarSize = new Vector2(650, 650);
        [SerializeField] Vector3 _avatarOffset = new Vector3(0f, 0f, 1f);
        [SerializeField] Vector3 _sofa2AvatarOffset = new Vector3(0f, 0f, 1f);

        Rect _rect = Rect.zero;
        /// <summary>
        /// Used as the background's size and replaced by the width and height passed to
        /// RebuildPiece.
        /// </summary>
        Vector2 _screenSize = new Vector2(1920, 1080);

        Vector3[] _verts;
        int[] _tris;

        public Texture AvatarTexture { set { SetAvatarTexture(value); } }
        /// <summary>
        /// A white texture sampled at zero UVs makes every vertex show only the Graphic color.
        /// </summary>
        public override Texture mainTexture { get { return s_WhiteTexture; } }
        public VersusDecorations decorations
        {
            get { return _decorations; }
            set { SetDecorations(value); }
        }

        protected override void Start()
        {
            base.Start();

            UpdateAvatar();
            UpdateDecorations();
        }

        /// <summary>
        /// Returns the bounding-box center. Verts (0,0), (100,0) and (0,50) give a rect spanning
        /// 0..100 by 0..50 with center (50,25), and the stored verts become (-50,-25), (50,-25) and
        /// (-50,25). Null or empty verts leave the mesh and transform as they were but still
        /// refresh the children.
        /// </summary>
        public Vector2 RebuildPiece(Vector3[] verts, int[] tris, int screenWidth, int screenHeight)
        {
            _screenSize = new Vector2(screenWidth, screenHeight);
            _rect = FindMeshRect(verts);

            // Calculate transform here
            if (verts != null && verts.Length != 0)
            {
                // Center anchors and pivot make anchoredPosition the rect center measured from the
                // parent's center.
                rectTransform.anchorMin = rectTransform.anchorMax = rectTransform.pivot = Vector2.one * 0.5f;
                rectTransform.anchoredPosition = _rect.center;
                rectTransform.sizeDelta = _rect.size;

                _verts = verts.Select(v => v - _rect.center.ToVector3(0)).ToArray();
                // The triangles are copied, so later changes to the caller's array do not reach
                // the mesh.
                _tris = tris.ToArray();

                SetAllDirty();
            }

            UpdateAvatar();
            UpdateDecorations();

            return _rect.center;
        }

        public void SetAvatarTexture(Texture texture)
        {
            avatarTexture = texture;
            UpdateAvatar();
        }

        public void SetDecorations(VersusDecorations decorations)
        {
            _decorations = decorations;
            UpdateDecorations();
        }

        Rect FindMeshRect(Vector3[] verts)
        {
            // With no vertices the current rect is kept.
            if (verts == null || verts.Length == 0) return rectTransform.rect;

            var minX = float.MaxValue;
            var minY = float.MaxValue;
            var maxX = float.MinValue;
            var maxY = float.MinValue;

            foreach (var v in verts)
            {
                if (v.x < minX) minX = v.x;
                if (v.x > maxX) maxX = v.x;
                if (v.y < minY) minY = v.y;
                if (v.y > maxY) maxY = v.y;
            }

            // Setting xMax and yMax after a zero size keeps the minimum corner at (minX, minY) and
            // stretches the rect to the maximum corner.
            return new Rect(minX, minY, 0, 0) { xMax = maxX, yMax = maxY };
        }

        void UpdateAvatar()
        {
            _avatar.texture = avatarTexture;
            _avatar.rectTransform.sizeDelta = _avatarSize;
            SetComponentRectTransform(_avatar.rectTransform, _avatarOffset);
        }

        void UpdateDecorations()
        {
            if (_background != null && (_decorations & VersusDecorations.Background) == VersusDecorations.Background)
            {
                // Sibling 0 draws the background first. Offsetting it by -center cancels the
                // piece's own position, so the screen-sized background lines up with the parent's
                // center wherever the piece sits.
                _background.rectTransform.SetSiblingIndex(0);
                _background.gameObject.SetActive(true);
                _background.rectTransform.anchoredPosition = -_rect.center;
                _background.rectTransform.anchorMin = _background.rectTransform.anchorMax = _background.rectTransform.pivot = Vector2.one * 0.5f;
                _background.rectTransform.sizeDelta = _screenSize;
            }
            else if (_background != null)
            {
                _background.gameObject.SetActive(false);
            }
        }

        void SetComponentRectTransform(RectTransform rt, Vector3 offset)
        {
            // Anchors and pivot sit at bottom-center. The offset's x and y place the child, and z
            // is a uniform scale, so the default z of 1 keeps the native size.
            rt.pivot = rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0f);
            rt.anchoredPosition = offset;
            rt.localScale = Vector3.one * offset.z;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Without a stored mesh the default Graphic quad is drawn instead.
            if (_verts == null || _tris == null || _verts.Length == 0 || _tris.Length == 0)
            {
                base.OnPopulateMesh(vh);
                return;
            }

            vh.Clear();

            foreach (var v in _verts)
            {
                var vert = UIVertex.simpleVert;
                vert.position = v;
                vert.color = color;
                vert.uv0 = Vector2.zero;
                vh.AddVert(vert);
            }
            // Indices are read in groups of three into the stored vertices, so the array length
            // must be a multiple of three.
            for (int i = 0; i < _tris.Length; i += 3)
            {
                vh.AddTriangle(_tris[i], _tris[i + 1], _tris[i + 2]);
            }
        }
    }
}
