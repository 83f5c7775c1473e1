/*
 * Maps an appearance level to a display tier made of a real level, per-UI colors and an effect
 * prefab. Every lookup goes through GetConfig, and each accessor returns null or 0 when no tier
 * covers the level.
 */
using System.Linq;
using UnityEngine;
using ViewComponents.Data;

namespace Components.Prop
{
    [CreateAssetMenu(menuName = "NORNERIO/道具及奖励-等级外观特效配置", fileName = "PropAppearanceEffectConfig")]
    public class PropAppearanceLevelConfig : ScriptableObject
    {
        public enum LevelConfigType
        {
            Package,
            Store,
            PropPanel,
            Preview
        }

        [System.Serializable]
        public class LevelConfig
        {
            [Header("实际等级")] public int realLevel;
            /// <summary>
            /// Bounds are inclusive, and where ranges overlap the earlier entry is used.
            /// </summary>
            [Header("appearance/level 区间")] public IntRange apprLevelRange;
            [Header("颜色")] public ColorConfig[] colorConfigs;
            [Header("特效")] public GameObject fxPrefab;
        }

        [System.Serializable]
        public class ColorConfig
        {
            [Header("UI类型")] public LevelConfigType type;
            [Header("底板颜色")] public Color bgColor;
            [Header("外框颜色")] public Color frameColor;
        }

        [Header("道具等级展示效果配置")]
        [SerializeField]
        private LevelConfig[] levelConfigs;
        
        public GameObject GetEffectPrefab(long appearanceLevel)
        {
            var config = GetConfig(appearanceLevel);
            if (config == null)
                return null;
            return config.fxPrefab;
        }

        public ColorConfig GetColorConfig(long appearanceLevel, LevelConfigType type)
        {
            var config = GetConfig(appearanceLevel);
            if (config == null)
                return null;
            // First color entry for the UI type, or null when none is set for it.
            return config.colorConfigs.FirstOrDefault(x => x.type == type);
        }

        public int GetRealLevel(long appearanceLevel)
        {
            var config = GetConfig(appearanceLevel);
            if (config == null)
                return 0;
            return config.realLevel;
        }

        public LevelConfig GetConfig(long appearanceLevel)
        {
            // Picks the first entry whose inclusive range holds the level. With ranges 0–9 and
            // 10–19, level 10 picks the second, and a level outside every range gives null.
            return levelConfigs.FirstOrDefault(x => x.apprLevelRange.Min <= appearanceLevel && appearanceLevel <= x.apprLevelRange.Max);
        }
    }
}
