/*
 * Animator parameter hashes for Show and Hide, computed once so callers pass ints instead of
 * hashing the strings on each call.
 */
using UnityEngine;

namespace Components.AnimationTool
{
    /// <summary>
    /// Consts for animator
    /// </summary>
    public static class AnimatorHash
    {
        public static readonly int Show = Animator.StringToHash("Show");
        public static readonly int Hide = Animator.StringToHash("Hide");
    }
}
