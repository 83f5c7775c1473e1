using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// Colours a Text's glyphs in three stops: colorTop at the top of the text, colorCenter at its
    /// middle and colorBottom at its bottom.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextVerticalGradient3Color : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorCenter = Color.gray;
        public Color colorBottom = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }
            TextVerticalGradientColor.ColorByHeight(vh, t => t < 0.5f
                ? Color.Lerp(colorBottom, colorCenter, t * 2f)
                : Color.Lerp(colorCenter, colorTop, (t - 0.5f) * 2f));
        }
    }
}
