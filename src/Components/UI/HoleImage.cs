/*
 * An Image that, when StencilId is above 0 and no active Hole is on the same object, draws through
 * a stencil material. That material passes only where the stencil does not equal StencilId and
 * writes nothing. It joins HoleUtilities while enabled, so a matching Hole can make it recalculate
 * masking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    public class HoleImage : Image
    {
        public int StencilId = 0;

        // Image
        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            Material resMat = baseMaterial;
            var hole = GetComponent<Hole>();

            // With StencilId 0, or an active Hole on this object, the base material is returned
            // unchanged.
            if (StencilId > 0)
            {
                if (hole == null || !hole.IsActive())
                {
                    // Arguments: reference value StencilId, keep the stencil, draw on NotEqual,
                    // write all colours, read mask StencilId, write mask 0.
                    var newMat = StencilMaterial.Add(resMat,
                        StencilId,
                        UnityEngine.Rendering.StencilOp.Keep,
                        UnityEngine.Rendering.CompareFunction.NotEqual,
                        UnityEngine.Rendering.ColorWriteMask.All, StencilId, 0);

                    // StencilMaterial keeps a reference count, so the previous mask material is
                    // released before the new one replaces it.
                    StencilMaterial.Remove(m_MaskMaterial);
                    m_MaskMaterial = newMat;
                    resMat = m_MaskMaterial;
                }
            }

            return resMat;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            HoleUtilities.RegisterHoleImage(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            HoleUtilities.UnregisterHoleImage(this);
        }
    }
} // NS
