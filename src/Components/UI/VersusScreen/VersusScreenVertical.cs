/*
 * Splits the versus screen into vertical strips whose edges may slant. ArrangeEdgeVerts lays out
 * bottom/top vertex pairs from the left edge, through each xPairs entry sorted by top X, to the
 * right edge. ComputePieceMeshInfo takes two consecutive pairs as one strip's four corners, and
 * ComputePieceOutPosition starts even strips below the screen and odd strips above it.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Components.UI.VersusScreen
{
	/// <summary>
	/// 垂直拆分的VS屏。每一个碎片被垂直分割为多个竖片状的碎片，每个碎片从1/0/1/0出场。
	/// </summary>
	public class VersusScreenVertical : VersusScreenBase
	{
		[Header("垂直拆分VS屏设置")]
		[Cheers.Help( "垂直方向拆分的顶点对的列表，每组数据中包含一个顶边X坐标和一个底边X坐标。不用包括0和1的位置。\n<color=red>X坐标均为归一化数值</color>", IsExpanded = true)]
		public SplitterPair[] xPairs;

		[Tooltip( "每个碎片的滑动距离（相对于vs屏高度的比例）")]
		public float slideByHeight = 1.0f;

		#region 碎片布置
		protected override int ArrangeEdgeVerts( out Vector2[] edgeVerts)
		{
			if (xPairs == null || xPairs.Length == 0)
			{
				edgeVerts = null;
				return 0;
			}

			// N pairs give N+2 edges of two vertices each and N+1 strips. For example, one pair
			// with top 0.6 and bottom 0.4 gives (0,0), (0,1), (0.4,0), (0.6,1), (1,0), (1,1).
			int eVertCount = (xPairs.Length + 2) * 2;
			edgeVerts = new Vector2[ eVertCount]; // ( N + 2) * 2
			edgeVerts[0] = Vector2.zero;
			edgeVerts[1] = Vector2.up; // 顶边
			edgeVerts[eVertCount - 2] = Vector2.right; // 最右边的边
			edgeVerts[eVertCount - 1] = Vector2.one;

			// Sorted by top X only, so the bottom X values do not affect the order.
			var sortedPair = xPairs.OrderBy( p => p.topX);
			int ei = 2;
			foreach (var xPair in sortedPair)
			{
				edgeVerts[ei++] = new Vector2( xPair.bottomX, 0);
				edgeVerts[ei++] = new Vector2( xPair.topX, 1);
			}
			return xPairs.Length + 1;
		}

		protected override PieceMeshInfo ComputePieceMeshInfo( int index, int pieceCount, Vector2[] edgeVerts)
		{
			// Strip i uses vertices 2i to 2i+3: bottom-left, top-left, bottom-right, top-right.
			int edgeIndex = index * 2;

			Vector2[] pieceVerts = new Vector2[] { edgeVerts[edgeIndex], edgeVerts[edgeIndex + 1], edgeVerts[edgeIndex + 2], edgeVerts[edgeIndex + 3] };
			for (int i = 0; i < 4; i++)
			{
				Vector2 vert = edgeVerts[edgeIndex + i];
				if (i <= 1 || !Mathf.Approximately( edgeVerts[i - 2].x, vert.x))
				{
					pieceVerts[i] = vert;
				}
			}
			int[] pieceTris;
			if (pieceVerts.Length == 3)
			{
				pieceTris = new int[] { 0, 1, 2 };
			}
			else
			{
				// Indices 0-1-3 and 2-0-3 cover the quad as bottom-left, top-left, top-right and
				// bottom-right, bottom-left, top-right.
				pieceTris = new int[] { 0, 1, 3, 2, 0, 3 };
			}
			return new PieceMeshInfo { verts = pieceVerts, tris = pieceTris };
		}

		protected override Vector2 ComputePieceOutPosition( int index, Vector2 pieceInPos, Vector3[] verts, int width, int height)
		{
			// Offset is height times slideByHeight: with height 1080 and 1.0, strip 0 starts 1080
			// units below its place and strip 1 starts 1080 units above.
			Vector2 dir = index % 2 == 0 ? Vector2.down : Vector2.up;
			return pieceInPos + dir * height * slideByHeight;
		}

		[Serializable]
		public struct SplitterPair
		{
			public float topX;
			public float bottomX;
		}
		#endregion
	}
}
