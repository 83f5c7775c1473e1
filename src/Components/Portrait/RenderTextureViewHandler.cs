/*
 * Base for components that display a render texture. The defaults report a zero size and ignore
 * texture and enable calls; the mesh and raw image handlers override all three.
 */
using UnityEngine;

namespace Components.Portrait
{
    public class RenderTextureViewHandler : MonoBehaviour
    {
        public virtual Vector2Int GetRenderTextureSize()
        {
            return Vector2Int.zero;
        }
        public virtual void SetRenderTexture(RenderTexture renderTexture)
        {
        }

        public virtual void SetEnable(bool enable)
        {
        }
    }
}
