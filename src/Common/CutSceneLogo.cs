/*
 * Draws one quad over the rect and sets its UVs so the sprite's texture sits centered at a fixed
 * on-screen size, falling back to a black texture when no sprite is set. Corner positions come
 * from the RectTransform, but the UV span comes from the screen size, so the logo keeps its
 * intended pixel size only when the rect covers the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// 場景開始時的 Logo 與黑幕
    /// </summary>
    public class CutSceneLogo : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Target edge length of the logo in screen pixels; it is capped by the shorter screen side
        /// and used as a divisor below, so it is expected to be positive.
        /// </summary>
        public float logoEdgeLength;

        public override Texture mainTexture {
            get {
                return sprite == null ? Texture2D.blackTexture : sprite.texture;
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var quad = new UIVertex[4];

            var pivot = rectTransform.pivot;
            var fullScreenSize = new Vector2(Screen.width, Screen.height);

            for (int i = 0; i < quad.Length; i++) 
            {
                quad[i] = UIVertex.simpleVert;
            }

            // Example: on 1920x1080 with logoEdgeLength 512 the divisor is 512, so u runs from
            // -1.375 to 2.375 and v from about -0.555 to 1.555, leaving the texture's 0..1 range
            // over the central 512 pixels.
            var uvScaleInv = 0.5f / Mathf.Min(Mathf.Min(fullScreenSize.x, fullScreenSize.y), 
                logoEdgeLength
            );


            var xFullScreenHalf = fullScreenSize.x * uvScaleInv;
            var yFullScreenHalf = fullScreenSize.y * uvScaleInv;


            var uvStart = 0.5f - xFullScreenHalf;
            var uvEnd   = 0.5f - yFullScreenHalf;
            var uvStart2 = 0.5f + xFullScreenHalf;
            var uvEnd2   = 0.5f + yFullScreenHalf;


            // Corners go bottom-left, top-left, top-right, bottom-right, the order AddUIVertexQuad
            // splits into two triangles.
            quad[0].position = new Vector2(-pivot.x * rectTransform.rect.width, -pivot.y * rectTransform.rect.height);
            quad[0].uv0 = new Vector2(uvStart, uvEnd);


            quad[1].position = new Vector2(-pivot.x * rectTransform.rect.width, (1 - pivot.y) * rectTransform.rect.height);
            quad[1].uv0 = new Vector2(uvStart, uvEnd2);

            quad[2].position = new Vector2((1 - pivot.x) * rectTransform.rect.width, (1 - pivot.y) * rectTransform.rect.height);
            quad[2].uv0 = new Vector2(uvStart2, uvEnd2);

            quad[3].position = new Vector2((1 - pivot.x) * rectTransform.rect.width, -pivot.y * rectTransform.rect.height);
            quad[3].uv0 = new Vector2(uvStart2, uvEnd);

            vh.AddUIVertexQuad(quad);
        }
    }
}
