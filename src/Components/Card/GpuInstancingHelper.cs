/*
 * Asset that holds two material arrays and serves the instancing array when FeatureConfig reports
 * GPU instancing support, or the fallback array otherwise. Card helpers read the flag to pick
 * their path and take materials by slot index.
 */
using UnityEngine;

namespace Components.Card
{
    [CreateAssetMenu(fileName = "PokerMaterialHelper", menuName = "扑克材质配置")]
    public class GpuInstancingHelper : ScriptableObject
    {
        [Header("不支持Instancing时回退到的Mat，与Renderer上配置的对应")]
        [SerializeField]
        private Material[] mFallbackMats;
        
        [Header("支持Instancing时使用的Mat")]
        [SerializeField]
        private Material[] mInstancingMats;

        
        public bool IsUsingInstancing
        {
            get {
                return FeatureConfig.IsSupportGPUInstancing();
            }
        }

        public Material GetMatByIndex(int index)
        {
            // The index must exist in whichever array is active, so both arrays need the same
            // slots.
            return SharedMats[index];
        }

        public Material[] SharedMats
        {
            get
            {
                return IsUsingInstancing ? mInstancingMats : mFallbackMats;
            }
        }
    }
}
