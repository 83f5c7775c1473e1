using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// A mask that writes StencilId into the stencil where its graphic draws; HoleImages with the
    /// same id are left out there, so the graphic cuts a hole in them. Turning the hole on or off
    /// re-masks those images.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Hole : Mask
    {
        public int StencilId = 0;

        private Material _holeMaterial;

        /// <summary>
        /// Draws the graphic as usual and replaces the stencil with StencilId wherever it draws.
        /// </summary>
        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            if (!MaskEnabled() || StencilId <= 0)
                return baseMaterial;

            var newMat = StencilMaterial.Add(baseMaterial, StencilId,
                UnityEngine.Rendering.StencilOp.Replace,
                UnityEngine.Rendering.CompareFunction.Always,
                showMaskGraphic ? UnityEngine.Rendering.ColorWriteMask.All : 0);
            StencilMaterial.Remove(_holeMaterial);
            _holeMaterial = newMat;
            return _holeMaterial;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            HoleUtilities.RegisterHole(this);
            HoleUtilities.NotifyStencilStateChanged(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            StencilMaterial.Remove(_holeMaterial);
            _holeMaterial = null;
            HoleUtilities.NotifyStencilStateChanged(this);
        }
    }
}
