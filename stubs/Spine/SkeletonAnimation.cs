// Stand-in for the Spine runtime for Unity (Spine.Unity): the part files import the namespace and take nothing
// from it; it holds Spine's SkeletonAnimation component, which only holds its name and loop flag.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public bool loop;
    }
}
