/* 饱和度组件
 * 挂载在需要有动态修改饱和度的显示组件上, 例如多个Image
 * 使用方法:
 *	1.将GraphicSaturation挂载到需要设置饱和度的显示组件如Image上，这会把需要设置饱和值的Image通过数组形式传入
 *	2.自定义Shader材质，并赋给GraphicSaturation组件
 *	3.运行时，便可以修改Shader中设置的_Saturation属性值（0~1），即可修改Image的饱和度
 * 缺点：
 *	由于GraphicSaturation是独立进行Shader显示控制的，自然运行时不能同时对Image设置其他Shader
 */

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Components.UI
{
    /// <summary>
    /// While enabled, replaces the material of every listed Graphic with sharedMaterial and puts
    /// the saved materials back on disable. Update writes `saturation` into the material's
    /// "_Saturation" float only when it changed. Because one material is shared, all listed
    /// graphics, and anything else using that asset, show the same value.
    /// </summary>
    public class GraphicSaturation : UIBehaviour
    {
        public Graphic[] graphics;

        [Range(0.0f, 1.0f)]
        public float saturation = 1.0f;
        /// <summary>
        /// Starts at -1, outside the 0..1 range, so the first Update always writes the value.
        /// </summary>
        float _curSat = -1;

        public Material sharedMaterial;

        /// <summary>
        /// Matches graphics by index and holds the materials to restore; null means nothing is
        /// swapped.
        /// </summary>
        Material[] _oldMats;

        protected override void OnEnable()
        {
            SetMaterials();
        }

        protected override void OnDisable()
        {
            RestoreMaterials();
        }

        void SetMaterials()
        {
            // Restores first, so sharedMaterial is never saved as an "old" material and the real
            // originals are not lost.
            if (_oldMats != null)
                RestoreMaterials();

            if ((graphics == null) || (graphics.Length == 0))
                return;

            _oldMats = new Material[graphics.Length];
            int index = 0;
            foreach (var graphic in graphics)
            {
                _oldMats[index++] = graphic.material;
                graphic.material = sharedMaterial;
            }
        }

        void RestoreMaterials()
        {
            if (_oldMats == null)
                return;
            if (graphics != null && graphics.Length > 0)
            {
                // If the graphics array has changed size, only the indices both arrays share are
                // restored.
                int count = Mathf.Min(_oldMats.Length, graphics.Length);
                for (int i = 0; i < count; i++)
                {
                    graphics[i].material = _oldMats[i];
                }
            }
            _oldMats = null;
        }
        // UIBehavior auto call

        private void Update()
        {
            if (graphics == null) return;

            // Swaps again when the graphics array changes length at runtime. Replacing entries
            // without changing the length is not noticed.
            if(_oldMats == null || _oldMats.Length != graphics.Length)
            {
                SetMaterials();
            }

            if (_curSat != saturation)
            {
                _curSat = saturation;
                sharedMaterial.SetFloat("_Saturation", saturation);
            }
        }
    }
}
