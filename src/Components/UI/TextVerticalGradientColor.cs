using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// Colours a Text's glyphs from colorTop at the top of the text to colorBottom at its bottom.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextVerticalGradientColor : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.black;

        public void SetColor(Color top, Color bottom)
        {
            colorTop = top;
            colorBottom = bottom;
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }
            ColorByHeight(vh, t => Color.Lerp(colorBottom, colorTop, t));
        }

        /// <summary>
        /// Gives each vertex the colour at its height: t is 0 at the bottom of the text and 1 at its top (1 for a
        /// text with no height).
        /// </summary>
        internal static void ColorByHeight(VertexHelper vh, System.Func<float, Color> colorAt)
        {
            var vertex = new UIVertex();
            float top = float.MinValue, bottom = float.MaxValue;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                top = Mathf.Max(top, vertex.position.y);
                bottom = Mathf.Min(bottom, vertex.position.y);
            }
            float height = top - bottom;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                vertex.color = colorAt(height > 0 ? (vertex.position.y - bottom) / height : 1f);
                vh.SetUIVertex(vertex, i);
            }
        }

        /// <summary>
        /// Gives each target text the gradient of the reference text; a target without the effect
        /// gets one.
        /// </summary>
        public static void CopyVerticalGradientColor(Text refer, params Text[] targets)
        {
            var source = refer.GetComponent<TextVerticalGradientColor>();
            if (source == null)
            {
                return;
            }
            foreach (var target in targets)
            {
                var grad = target.GetComponent<TextVerticalGradientColor>();
                if (grad == null)
                {
                    grad = target.gameObject.AddComponent<TextVerticalGradientColor>();
                }
                grad.SetColor(source.colorTop, source.colorBottom);
            }
        }
    }
}
