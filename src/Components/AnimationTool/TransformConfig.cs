/*
 * Holds a transform state as position, Euler rotation in degrees, and scale. It writes that state
 * onto a Transform in local or world space.
 */
using UnityEngine;

namespace Components.AnimationTool
{
    /// <summary>
    /// 变换状态配置
    /// </summary>
    [System.Serializable]
    public class TransformConfig 
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale;

        public TransformConfig()
        {
            // Scale starts at one so that an unset config does not shrink the object to zero.
            Scale = Vector3.one;
        }

        /// <summary>
        /// The parameter order is position, scale, rotation, not the field order.
        /// </summary>
        public TransformConfig(Vector3 position, Vector3 scale, Vector3 rotation)
        {
            Position = position;
            Scale = scale;
            Rotation = rotation;
        }



        public void SetTransformAsLocalConfig(Transform transform)
        {
            transform.localPosition = Position;
            transform.localRotation = Quaternion.Euler(Rotation);
            transform.localScale = Scale;
        }

        public void SetTransformAsWorldConfig(Transform transform)
        {
            transform.position = Position;
            transform.rotation = Quaternion.Euler(Rotation);
            // Transform has no settable world scale, so scale is applied as local scale here too.
            transform.localScale = Scale;
        }
    }
}
