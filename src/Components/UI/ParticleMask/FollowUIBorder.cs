/*
 * Keeps an object carrying a SpriteMask lined up over a UI RectTransform, in edit mode as well. In
 * each LateUpdate where the target reports a transform change, it moves to the centre of the
 * target's world rect plus an offset and scales to that rect's world size.
 */
using UnityEngine;
using RectTransform = UnityEngine.RectTransform;

namespace Components.UI.ParticleMask
{
    /// <summary>
    /// 虽说是让游戏粒子特效们遮罩处于UIMask 
    /// 实际上粒子特效本身就是遮罩，因此控制遮罩本身
    /// </summary>
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SpriteMask))]
    [AddComponentMenu("Particle/Mask In UI")]
    public class FollowUIBorder : MonoBehaviour
    {
        [SerializeField]
        private RectTransform target;
        [SerializeField]
        private Vector3 offset;
        private Vector3[] worldCorners = new Vector3[4];
        // Updates the mask's position and size.
        private void LateUpdate()
        {
            // When the target has changed, refreshes the mask.
            if (target != null && target.hasChanged)
            {
                var rectInWorld = GetRectInWorld(target);
                transform.position = new Vector3(rectInWorld.center.x, rectInWorld.center.y, target.position.z) + offset;

                // 将遮罩大小和UI对齐(屏幕坐标和世界坐标的大小是不一致的)
                transform.localScale = rectInWorld.size;
            }
        }

        private Rect GetRectInWorld(RectTransform rt)
        {
            // GetWorldCorners fills the corners clockwise from bottom-left, so index 0 is
            // bottom-left and index 2 is top-right. For example, corners (1,2) and (5,4) give a
            // rect at (1,2) with size 4 by 2.
            rt.GetWorldCorners(worldCorners);
            return new Rect(worldCorners[0].x, worldCorners[0].y, worldCorners[2].x - worldCorners[0].x, worldCorners[2].y - worldCorners[0].y);
        }
    }
}
