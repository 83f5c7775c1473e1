/*
 * Shows a render texture in a UI RawImage, sizing the texture from the image's rect and toggling
 * visibility through the image's enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components.Portrait
{
    public class RawImageWithRenderTexture : RenderTextureViewHandler
    {
        [SerializeField]
        private RawImage rawImage;

        public override Vector2Int GetRenderTextureSize()
        {
            var size = rawImage.rectTransform.rect.size;
            // The casts truncate; for example, a rect of 256.7 by 128.2 gives 256 by 128.
            return new Vector2Int((int)size.x, (int)size.y);
        }

        public override void SetRenderTexture(RenderTexture renderTexture)
        {
            rawImage.texture = renderTexture;
        }

        public override void SetEnable(bool enable)
        {
            rawImage.enabled = enable;
        }
    }
}
