/*
 * Splits the versus screen into wedge pieces that fan out from a configurable center to points on
 * the border of the unit square, then drives a light graphic and a cut-in animation over them.
 * ArrangeEdgeVerts orders the edge points clockwise. ComputePieceMeshInfo builds each wedge
 * between consecutive points and inserts corners where a wedge wraps around the border.
 * OnPiecesBuilt then rebuilds the light from the same points scaled to pixels.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Cheers;

namespace Components.UI.VersusScreen
{
    [PrettyLog.Provider("VS-Screen", "", "white", "white", ModuleColorString = "aqua")]
    public class VersusScreen : VersusScreenBase
    {
        [Header("极坐标VS屏设置")]
        [Help("从顶部第一个边缘顶点开始算顺时针生成图块。\n如果顶部没有顶点则顺时针顺延\n<color=red>X坐标均为归一化数值</color>", IsExpanded = true)]
        [SerializeField] Vector2 normalizedCenter = Vector2.one * 0.5f;

        [SerializeField] float tInDelay = 0.1f;
        [SerializeField] float tIn = 0.2f, sIn = 0.3f;
        [SerializeField] float tBig = 0.1f, sBig = 1f;
        [SerializeField] float tSmall = 0.1f, sSmall = 0.8f;

        /// <summary>
        /// Positions along each border in 0..1 units; their order in the inspector does not matter
        /// because ArrangeEdgeVerts sorts them.
        /// </summary>
        [SerializeField] float[] topEdgeXList;
        [SerializeField] float[] rightEdgeYList;
        [SerializeField] float[] bottomEdgeXList;
        [SerializeField] float[] leftEdgeYList;

        [SerializeField] VersusScreenLight lightGraphic;

        protected override int ArrangeEdgeVerts(out Vector2[] edgeVerts)
        {
            // The sort directions make one clockwise loop: top left to right, right top to bottom,
            // bottom right to left, left bottom to top. Distinct drops a corner listed on two
            // edges, such as (1,1) on both top and right.
            var top = topEdgeXList.OrderBy(x => x).Select(x => new Vector2(x, 1f));
            var right = rightEdgeYList.OrderByDescending(y => y).Select(y => new Vector2(1f, y));
            var bottom = bottomEdgeXList.OrderByDescending(x => x).Select(x => new Vector2(x, 0f));
            var left = leftEdgeYList.OrderBy(y => y).Select(y => new Vector2(0f, y));

            edgeVerts = top.Concat(right).Concat(bottom).Concat(left).Distinct().ToArray();
            return edgeVerts.Length;
        }

        protected override PieceMeshInfo ComputePieceMeshInfo(int index, int pieceCount, Vector2[] edgeVerts)
        {
            var start = edgeVerts[index];
            // The last piece wraps back to the first point, which closes the loop.
            var end = index == pieceCount - 1 ? edgeVerts[0] : edgeVerts[index + 1];

            var verts = new List<Vector2> { normalizedCenter, start };

            // Corners are inserted only when the two points lie on different borders. Each check
            // moves start to the corner it adds, so checks can chain: start (0.8,1) and end
            // (1,0.3) add (1,1), while start (0.9,1) and end (0.5,0) add (1,1) and then (1,0).
            if (((start.x == 0 || start.x == 1 || end.x == 0 || end.x == 1) && start.x != end.x) ||
                ((start.y == 0 || start.y == 1 || end.y == 0 || end.y == 1) && start.y != end.y))
            {
                // Add interpolated verts
                if (start.y == 1 && end.y < 1)
                {
                    start = Vector2.one;
                    verts.Add(start);
                }
                if (start.x == 1 && end.x < 1)
                {
                    start = Vector2.right;
                    verts.Add(start);
                }
                if (start.y == 0 && end.y > 0)
                {
                    start = Vector2.zero;
                    verts.Add(start);
                }
                if (start.x == 0 && end.x > 0)
                {
                    start = Vector2.up;
                    verts.Add(start);
                }
            }
            verts.Add(end);

            var tris = new List<int>();
            // Fan triangulation around the center at index 0, so four verts give triangles (0,1,2)
            // and (0,2,3).
            for (int i = 1; i < verts.Count - 1; ++i)
            {
                tris.AddRange(new[] { 0, i, i + 1 });
            }

            return new PieceMeshInfo
            {
                verts = verts.ToArray(),
                tris = tris.ToArray(),
            };
        }

        protected override Vector2 ComputePieceOutPosition(int index, Vector2 pieceInPos, Vector3[] verts, int width, int height)
        {
            var v0 = verts[0];

            // Pushes the piece outward along the line from the first vertex: pieceInPos (300,200)
            // with v0 (100,100) gives (700,400).
            return pieceInPos + (pieceInPos - v0.ToVector2()) * 2;
        }

        protected override void OnPiecesBuilt(int pieceCount, Vector2[] edgeVerts, int width, int height)
        {
            base.OnPiecesBuilt(pieceCount, edgeVerts, width, height);

            UpdateLightMeshes(edgeVerts, width, height);
        }

        void UpdateLightMeshes(Vector2[] edgeVerts, int width, int height)
        {
            var center = ScaleNormalizedVert(normalizedCenter, width, height);

            // The light gets the same edge points and center as the pieces, scaled to pixels, plus
            // the screen size.
            lightGraphic.Rebuild(edgeVerts.Select(v => ScaleNormalizedVert(v, width, height).ToVector2()), center, new Vector2(width, height));
        }

        protected override Tween GetJoinedCutInAnim()
        {
            // After tInDelay the light scales to sIn, then sBig, then sSmall. Join ties the fade
            // of canvas[0].alpha to 1 to that last step, so the info fades in over tSmall while
            // the light shrinks.
            return DOTween.Sequence().SetDelay(tInDelay)
                .Append(lightGraphic.transform.DOScale(sIn, tIn))
                .Append(lightGraphic.transform.DOScale(sBig, tBig))
                .Append(lightGraphic.transform.DOScale(sSmall, tSmall))
                .Join(DOTween.To(() => canvas[0].alpha, SetInfoAlpha, 1f, tSmall));
        }
    }
}
