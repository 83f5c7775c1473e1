// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects): the part files import the
// namespace; it holds the PostEffectsBase component and the Vortex twist effect (ImageEffectBase), which render
// nothing and only hold their settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
    }

    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
    }

    public class Vortex : ImageEffectBase
    {
        public Vector2 radius = new Vector2(0.4F, 0.4F);
        public float angle = 50;
        public Vector2 center = new Vector2(0.5F, 0.5F);
    }
}
