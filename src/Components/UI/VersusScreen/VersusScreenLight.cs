/*
 * UI Graphic that draws light bands for the versus screen. Rebuild stores the endpoints and the
 * center, places and sizes the RectTransform, and marks the vertices dirty. OnPopulateMesh then
 * emits one textured quad per endpoint: a band lightWidth wide on each side, running from the
 * center to that endpoint. The sprite's texture, or the default white texture, supplies the image.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI.VersusScreen
{
	/// <summary>
	/// vs屏中间的发光效果
	/// </summary>
	public class VersusScreenLight : Graphic
	{
		[SerializeField] float lightWidth = 50;

		[Header("Display Settings")]
		[SerializeField] Sprite lightSprite;

		Vector2 _centerPos;
		Vector2[] _edgeVerts;

		public override Texture mainTexture
		{
			get
			{
				if (lightSprite == null)
				{
					return Graphic.s_WhiteTexture;
				}
				return lightSprite.texture;
			}
		}

		public void Rebuild( IEnumerable<Vector2> endpointVerts, Vector2 centerPos, Vector2 size)
		{
			_edgeVerts = endpointVerts.ToArray();
			_centerPos = centerPos;
			rectTransform.anchorMin = rectTransform.anchorMax = Vector2.one * 0.5f;
			// The pivot is set where centerPos lies within size, so the mesh's local origin is the
			// center: for example, centerPos (480,0) in size (1920,1080) gives pivot (0.75,0.5).
			rectTransform.pivot = new Vector2( centerPos.x / size.x + 0.5f, centerPos.y / size.y + 0.5f);
			rectTransform.sizeDelta = size;
			rectTransform.anchoredPosition = centerPos;
			SetVerticesDirty();
		}

		protected override void OnPopulateMesh( VertexHelper vh)
		{
			vh.Clear();
			if (_edgeVerts == null)
			{
				return;
			}

			int pointCount = _edgeVerts.Length;
			Rect normalizedTexRect = new Rect( 0, 0, 1, 1);
			if (lightSprite != null)
			{
				Rect actualTexRect = lightSprite.textureRect;
				// textureRect is already the sprite's area within its texture (textureRectOffset is
				// only its trim offset within the sprite's rect). It is normalized to 0..1.
				Vector2 size = new Vector2( lightSprite.texture.width, lightSprite.texture.height);
				// Converts the sprite's pixel rect to UV space: a 256x128 region at (512,0) in a
				// 1024x1024 texture gives (0.5, 0, 0.25, 0.125).
				normalizedTexRect = new Rect( actualTexRect.min.x / size.x, actualTexRect.min.y / size.y,
												actualTexRect.width / size.x, actualTexRect.height / size.y);
			}

			int vertCount = 0;
			int triCount = 0;
			while (vertCount < pointCount)
			{
				// Vertices are relative to the center, which Rebuild made the pivot.
				Vector2 pivot = _edgeVerts[vertCount] - _centerPos;
				// Rotating the direction 90 degrees about Z gives its perpendicular. For an
				// endpoint at (100,0) from the center with lightWidth 50, the normal is (0,1) and
				// the quad is (0,50), (100,50), (100,-50), (0,-50). An endpoint equal to the
				// center gives a zero normal and a quad with no area.
				Vector2 normal = (Quaternion.Euler( 0, 0, 90) * pivot.normalized).ToVector2();
				Vector2 v0 = normal * lightWidth;
				Vector2 v1 = pivot + normal * lightWidth;
				Vector2 v2 = pivot - normal * lightWidth;
				Vector2 v3 = -normal * lightWidth;

				// UV v runs along the band from center to endpoint, and u runs across it from the
				// +normal side to the -normal side.
				Vector2 uv0 = new Vector2( normalizedTexRect.min.x, normalizedTexRect.min.y);
				Vector2 uv1 = new Vector2( normalizedTexRect.min.x, normalizedTexRect.max.y);
				Vector2 uv2 = new Vector2( normalizedTexRect.max.x, normalizedTexRect.max.y);
				Vector2 uv3 = new Vector2( normalizedTexRect.max.x, normalizedTexRect.min.y);
				vh.AddVert( v0, color, uv0);
				vh.AddVert( v1, color, uv1);
				vh.AddVert( v2, color, uv2);
				vh.AddVert( v3, color, uv3);

				// triCount is the index of this quad's first vertex and advances by 4 per quad;
				// the two triangles split the quad along v0 to v2.
				vh.AddTriangle( triCount, triCount + 1, triCount + 2);
				vh.AddTriangle( triCount, triCount + 2, triCount + 3);

				vertCount++;
				triCount += 4;
			}
		}
	}
}
