/*
 * Keeps this transform locked to a point of interest on an avatar, as if parented to it. Init
 * records the current position and forward direction in the target's local space. LateUpdate maps
 * them back to world space every frame, so the object follows the target's movement and rotation.
 */
using UnityEngine;

namespace Components.Avatar
{
    public class AvatarFocusCamera : MonoBehaviour
    {
        public AvatarPoi.Interest poi;
        [Components.Attributes.AllowNone]
        public AvatarPlayer avatar;
        public bool lockZAxis = true;

        public Transform target
        {
            // Null when no avatar is assigned; then both Init and LateUpdate return at once.
            get { return avatar == null ? null : avatar.poi[poi]; }
        }

        private Vector3 _localPos2Target;
        private Vector3 _localForward2Target;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// The offset is recaptured from where this object stands right now relative to the new
        /// avatar's point of interest.
        /// </summary>
        public void InitTarget(AvatarPlayer avatar)
        {
            this.avatar = avatar;
            Init();
        }

        private void Init()
        {
            if (target == null) return;
            _localPos2Target = target.InverseTransformPoint(transform.position);
            _localForward2Target = target.InverseTransformDirection(transform.forward);
        }

        private void LateUpdate()
        {
            if (target == null) return;
            // Runs in LateUpdate so the target's pose for this frame has already been set.
            transform.position = target.TransformPoint(_localPos2Target);
            transform.forward = target.TransformDirection(_localForward2Target);

            // Clears only the local Z rotation after following, so the object keeps no roll even
            // when the target tilts.
            if (lockZAxis)
            {
                var euler = transform.localEulerAngles;
                euler.z = 0;
                transform.localEulerAngles = euler;
            }
        }
    }
}
