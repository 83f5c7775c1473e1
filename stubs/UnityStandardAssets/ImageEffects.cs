// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects): the part files import the
// namespace and take nothing from it; it holds the PostEffectsBase component, which renders nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
    }
}
