/*
 * Shows a render texture on a mesh by setting it as the main texture of a material copy owned by
 * this component. The texture size comes from the inspector, and enabling toggles the mesh
 * renderer.
 */
using UnityEngine;

namespace Components.Portrait
{
    public class MeshRendererWithRenderTexture : RenderTextureViewHandler
    {
        [SerializeField]
        private Vector2Int renderTextureSize;

        [SerializeField]
        private MeshRenderer targetMeshRenderer;

        Material _material;

        public override Vector2Int GetRenderTextureSize()
        {
            return renderTextureSize;
        }
        public override void SetRenderTexture(RenderTexture renderTexture)
        {
            // The copy is made once and reused, so later calls only swap its main texture.
            if (_material == null)
            {
                _material = new Material(targetMeshRenderer.material);
            }
            _material.mainTexture = renderTexture;
            targetMeshRenderer.material = _material;
        }

        public override void SetEnable(bool enable)
        {
            targetMeshRenderer.enabled = enable;
        }
    }
}
