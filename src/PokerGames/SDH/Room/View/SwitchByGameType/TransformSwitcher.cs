/*
 * Copies values from the matched Transform onto one fixed target and never replaces the target
 * reference. Position and rotation are copied in world space and scale as local scale, each behind
 * its own flag.
 */
using UnityEngine;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    /// <summary>
    /// 重点：只改值，不改引用
    /// </summary>
    public class TransformSwitcher : Switcher<Transform>
    {
        [SerializeField]
        private Transform target;
        [SerializeField]
        private bool applyPosition = true;
        [SerializeField]
        private bool applyRotation;
        [SerializeField]
        private bool applyScale;

        protected override void Apply(Transform obj)
        {
            // With no target assigned, nothing is copied.
            if (target == null)
            {
                return;
            }

            if (applyPosition)
            {
                target.position = obj.position;
            }

            if (applyRotation)
            {
                target.rotation = obj.rotation;
            }

            if (applyScale)
            {
                // Local scale is copied, while position and rotation above are world values, so
                // the result also depends on the parents of both transforms.
                target.localScale = obj.localScale;
            }
        }
    }
}
