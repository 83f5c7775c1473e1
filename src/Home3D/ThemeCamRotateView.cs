/*
 * Rotates a camera pivot around its local up axis by angles from the model, or resets it to zero
 * rotation. It acts only on models whose context matches this view's supportContext.
 */
using Components;
using UnityEngine;

namespace Home3D
{
    /// <summary>
    ///     主题场景摄像机旋转管理器
    /// </summary>
    public class ThemeCamRotateView : ModelingViewInTime<ThemeCamRotateView.Model>
    {
        [System.Serializable]
        public class Model
        {
            public bool isReset;
            public ThemeCamRotateContext context;
            public float rotateAngle;
        }

        // 旋转数据
        [SerializeField] private ThemeCamRotateContext supportContext;
        [SerializeField] private Transform camRotateTrans;


        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (supportContext != model.context) //不是参与对象

                return;

            if (model.isReset) //复位
            {
                camRotateTrans.localEulerAngles = Vector3.zero;
                return;
            }

            // Rotations accumulate: two models of 20 leave the pivot at 40 degrees until a reset.
            camRotateTrans.Rotate(Vector3.up, model.rotateAngle, Space.Self);
        }
    }
}
