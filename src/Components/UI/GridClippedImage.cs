/*
 * Draws a sprite as a grid of dimensions.x by dimensions.y quads and leaves out every cell that
 * belongs to a clipped piece, so parts of the image can be hidden cell by cell. OnPopulateMesh
 * first clamps the grid to at least 1x1. PopulateVertices then lays out (x+1)*(y+1) shared corner
 * vertices row by row from the bottom-left. PopulateTriangles adds two triangles for each cell
 * that IsCellClipped does not report. Changing the sprite through its property, or calling
 * SetClippedPieces, marks the graphic dirty so the mesh is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// 网格裁剪图片
    /// </summary>
    public class GridClippedImage : Graphic
    {
        /// <summary>
        /// 图片资源
        /// </summary>
        public Sprite m_sprite;
        /// <summary>
        /// Assigning m_sprite directly skips SetAllDirty, so use this property to get the mesh and
        /// texture refreshed.
        /// </summary>
        public Sprite sprite {
            get => m_sprite;
            set {
                var dirty = (value != m_sprite);
                m_sprite = value;
                if (dirty) {
                    SetAllDirty();
                }
            }
        }
        /// <summary>
        /// With no sprite, the Graphic's white texture is used, paired with the full 0..1 UV rect
        /// from ComputeSpriteUvRect.
        /// </summary>
        public override Texture mainTexture {
            get => m_sprite == null ? s_WhiteTexture : m_sprite.texture;
        }

        /// <summary>
        /// 图片各顶点在网格中的索引为：
        /// [ 
        /// 8 9 10 11
        /// 4 5 6 7
        /// 0 1 2 3
        /// ]
        /// </summary>

        /// <summary>
        /// 格子X轴、Y轴数量
        /// </summary>
        public Vector2Int dimensions;

        /// <summary>
        /// 被裁剪的块
        /// </summary>
        [SerializeField]
        private Piece[] _clippedPieces;
        /// <summary>
        /// The pieces are copied into an array at call time, so later edits to the source
        /// collection have no effect until this is called again; passing null removes all clipping.
        /// </summary>
        public void SetClippedPieces(IEnumerable<Piece> pieces) {
            _clippedPieces = pieces == null ? null : pieces.ToArray();
            SetAllDirty();
        }
        private void ValidateDimensions() {
            // Clamping to at least 1 keeps the per-cell divisions in PopulateVertices from
            // dividing by zero, and the corrected value is written back into the public field.
            dimensions.x = Mathf.Max(dimensions.x, 1);
            dimensions.y = Mathf.Max(dimensions.y, 1);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            ValidateDimensions();

            //设置顶点
            PopulateVertices(vh);

            //设置三角形
            PopulateTriangles(vh);
        }

        /// <summary>
        /// 计算 图片（sprite）的 uvRect
        /// </summary>
        private Rect ComputeSpriteUvRect() {
            if (m_sprite == null) {
                return new Rect(0, 0, 1, 1);
            }
            // Converts the sprite's pixel rect on its texture to normalized UVs; for example, a
            // 128x128 sprite at (256,0) on a 512x512 texture gives (0.5, 0, 0.25, 0.25).
            var textureSize = new Vector2( m_sprite.texture.width, m_sprite.texture.height);
            var textureRect = m_sprite.textureRect;
            // textureRect is already the sprite's area in (atlas) texture pixels; textureRectOffset is
            // the trim offset within the sprite's own rect and does not move it on the texture.
            return new Rect(textureRect.x / textureSize.x, textureRect.y / textureSize.y, textureRect.width / textureSize.x, textureRect.height / textureSize.y);
        }
        private void PopulateVertices(VertexHelper vh) {
            //单位边长
            var unitSize = rectTransform.rect.size;
            var unitWidth = unitSize.x / dimensions.x;
            var unitHeight = unitSize.y / dimensions.y;
            var unitPerSize = new Vector2(unitWidth, unitHeight);

            //坐标偏移
            var pivotPos = -rectTransform.pivot;
            var posOffsetDirectionX = new Vector2(rectTransform.rect.width, 0);
            var posOffsetDirectionY = new Vector2(0, rectTransform.rect.height);
            // Shifts the grid so the pivot sits at the local origin; for example, a 200x100 rect
            // with pivot (0.5,0.5) gives an offset of (-100,-50), where the bottom-left vertex
            // then lands.
            var posOffset = posOffsetDirectionX * pivotPos.x + posOffsetDirectionY * pivotPos.y;

            //纹理单位边长
            var spriteUvRect = ComputeSpriteUvRect();
            var spriteUvWidth = spriteUvRect.width / dimensions.x;
            var spriteUvHeight = spriteUvRect.height / dimensions.y;
            var spriteUvPerSize = new Vector2(spriteUvWidth, spriteUvHeight);

            //生成顶点
            var vertex = UIVertex.simpleVert;
            // Row-major order starting from the bottom row gives vertex (x, y) the index
            // y*(dimensions.x+1)+x, which PopulateTriangles relies on; UVs step through the sprite
            // rect in equal fractions per cell.
            for (var y = 0; y < dimensions.y + 1; ++y) {
                for (var x = 0; x < dimensions.x + 1; ++x) {
                    vertex.position = new Vector3(x * unitPerSize.x, y * unitPerSize.y) + posOffset.ToVector3(0f);
                    vertex.uv0 = new Vector2(spriteUvRect.x + x * spriteUvPerSize.x, spriteUvRect.y + y * spriteUvPerSize.y);
                    vh.AddVert(vertex);
                }
            }
        }

        private void PopulateTriangles(VertexHelper vh) {
            // vertexIndex counts cells, not vertices; each row of vertices has one more entry than
            // a row of cells, so adding y turns the cell count into the cell's bottom-left vertex
            // index.
            int vertexIndex = 0;
            for (var y = 0; y < dimensions.y; ++y) {
                for (var x = 0; x < dimensions.x; ++x) {
                    if (IsCellClipped(x, y)) {
                        // The counter must still advance for a clipped cell, or every later cell
                        // would map to the wrong vertices.
                        ++vertexIndex;
                        continue;
                    }
                    // Example with dimensions 3x2: cell (1,1) arrives with counter 4, giving
                    // bottomLeft 5, bottomRight 6, topLeft 9 and topRight 10.
                    var bottomLeft = vertexIndex + y;
                    var bottomRight = bottomLeft + 1;
                    var topLeft = bottomLeft + dimensions.x + 1;
                    var topRight = topLeft + 1;
                    vh.AddTriangle(bottomLeft, topLeft, topRight);
                    vh.AddTriangle(bottomRight, bottomLeft, topRight);
                    ++vertexIndex;
                }
            }
        }

        private bool IsCellClipped(int x, int y) {
            // Each call scans every cell of every piece, so one mesh build costs grid cells times
            // clipped cells; a cell listed in several pieces is simply hidden.
            if (_clippedPieces == null) {
                return false;
            }
            var cell = new Cell(x, y);
            foreach (var piece in _clippedPieces) {
                if (piece.IsCellInPiece(cell)) {
                    return true;
                }
            }
            return false;
        }
        
        [Serializable]
        public struct Cell {
            public int x;
            public int y;
            public Cell(int x, int y) {
                this.x = x;
                this.y = y;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Cell)) {
                    return false;
                }
                return this == (Cell)obj;
            }
            public static bool operator ==(Cell a, Cell b) {
                return a.x == b.x && a.y == b.y;
            }
            public static bool operator !=(Cell a, Cell b) {
                return !(a == b);
            }

            public override int GetHashCode()
            {
                return (13 * 7 + x.GetHashCode()) * 7 + y.GetHashCode();
            }

            public static Cell Deserialize(string cellString) {
                // Accepts text such as "(3,4)" or "3,4"; a missing comma or a non-numeric part
                // makes the index access or int.Parse throw.
                var values = cellString.Replace("(", "").Replace(")", "").Split(',');
                var x = int.Parse(values[0]);
                var y = int.Parse(values[1]);
                return new Cell(x, y);
            }
        }

        [Serializable]
        public class Piece {
            public List<Cell> cells = new List<Cell>();

            public bool IsCellInPiece(Cell cell) {
                return cells.Any(c => c == cell);
            }

            public static Piece Deserialize(string pieceString) {
                // Cells are separated by ';' and empty entries are dropped, so "(0,4);(1,4);"
                // yields two cells in that order.
                var cellStrings = pieceString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var piece = new Piece();
                foreach (var cellString in cellStrings) {
                    piece.cells.Add(Cell.Deserialize(cellString));
                }
                return piece;
            }
        }
    }
}
