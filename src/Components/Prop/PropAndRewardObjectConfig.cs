/*
 * Holds the prefab tables that turn props, rewards and bare appearance data into instantiated
 * PropAndRewardObject views. Each Create method resolves an appearance key to an ApprCfg,
 * instantiates its prefab and feeds the data in. It then attaches a shell, a level effect and
 * feature effects through the two effect configs. Keys are checked against the tables with Match,
 * the first matching entry wins, and unmatched keys fall back to apprUnknow.
 */
using System;
using System.Linq;
using Components.Prop.View;
using Nornerio.Bamboo;
using Nornerio.Bamboo.EDN;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.Prop
{
    [CreateAssetMenu(menuName = "NORNERIO/道具及奖励-外观配置", fileName = "PropAndRewardObjectConfig")]
    public class PropAndRewardObjectConfig : ScriptableObject
    {
        [Serializable]
        public class ApprCfg
        {
            // 道具外观
            public string appr;
            // 道具预制体
            public PropAndRewardObject rewardItem;
            // 道具外壳
            public GameObject propShell;
        }
        
        [Serializable]
        class ShellApprCfg
        {
            // 外壳外观
            public string shellAppr;
            // 外壳状态
            public GameObject shell;
        }
        [SerializeField] private PropAppearanceLevelConfig appearanceLevelConfig;
        [SerializeField] private PropAppearanceShellShows appearanceShellShows;
        /// <summary>
        /// Fallback entry for an empty key or a key that matches nothing in apprList, so unknown
        /// items are built from its prefab.
        /// </summary>
        public ApprCfg apprUnknow;
        public ApprCfg[] apprList;
        [SerializeField] private ShellApprCfg[] shellList;

        public PropAndRewardObject CreateProp(Property prop, Transform parent = null, bool inWorldSpace = false)
        {
            var appr = prop.GetAppr();
            var shellAppr = prop.GetShellAppr();
            var apprCfg = GetApprPrefab(appr);
            var propObject = Instantiate(apprCfg.rewardItem, parent, inWorldSpace)
                .SetApprData(apprCfg.appr).UpdateProp(prop);
            // A shell is attached only when the object shows as a prop. The shell-table entry for
            // the prop's shell key wins, and the appearance entry's own propShell is the fallback.
            var shellPrefab =
                propObject.ShowAsProp ? GetShellPrefab(shellAppr) ?? apprCfg.propShell : null;
            // Level and feature effects come from the shown prop's appearance. When nothing shows
            // as a prop, no level effect is passed and null tags make GetPrefabs return an empty
            // array.
            return propObject.UpdateShell(shellPrefab)
                .UpdateAppearanceEffect(propObject.ShowAsProp
                    ? appearanceLevelConfig.GetEffectPrefab(propObject.PropToShow.Appearance.Level)
                    : null)
                .UpdateFeatureAppearanceEffect(
                    appearanceShellShows.GetPrefabs(
                        propObject.ShowAsProp ? propObject.PropToShow.Appearance.ShowTags : null));
        }

        
        public PropAndRewardObject CreateReward(PropertyReward reward, Transform parent = null, bool inWorldSpace = false)
        {
            // Rewards look up their key with seed appearances allowed and only ever use the
            // entry's propShell, never the shell table.
            var config = GetApprPrefab(reward.GetAppr(true));
            var rewardObject = Instantiate(config.rewardItem, parent, inWorldSpace)
                .SetApprData(config.appr).UpdateReward(reward);
            // Unlike CreateProp, a reward that isn't shown as a prop still asks for the level-0
            // effect, which is non-null if some level range includes 0.
            return rewardObject.UpdateShell(rewardObject.ShowAsProp ? config.propShell : null)
                .UpdateAppearanceEffect(
                    appearanceLevelConfig.GetEffectPrefab(rewardObject.ShowAsProp
                        ? rewardObject.PropToShow.Appearance.Level
                        : 0))
                .UpdateFeatureAppearanceEffect(
                    appearanceShellShows.GetPrefabs(
                        rewardObject.ShowAsProp ? rewardObject.PropToShow.Appearance.ShowTags : null));
        }

        public PropAndRewardObject CreateAppearance(PropertyAppearance appearance, Transform parent = null,
            bool inWorldSpace = false)
        {
            var config = GetApprPrefab(appearance.Body);
            var appearanceObject = Instantiate(config.rewardItem, parent, inWorldSpace)
                .SetApprData(config.appr);
            // The shell is only changed when the appearance names one, and a name with no match
            // passes null.
            if (null != appearance.Shell)
                appearanceObject.UpdateShell(GetShellPrefab(appearance.Shell));
            appearanceObject.UpdateAppearanceEffect(appearanceLevelConfig.GetEffectPrefab(appearance.Level));
            appearanceObject.UpdateFeatureAppearanceEffect(appearanceShellShows.GetPrefabs(appearance.ShowTags));

            return appearanceObject;
        }

        public ApprCfg GetApprPrefab(string appr)
        {
            if (string.IsNullOrEmpty(appr))
            {
                return apprUnknow;
            }
            return (apprList.FirstOrDefault(c => Match(appr, c.appr))) ?? apprUnknow;
        }

        private GameObject GetShellPrefab(string shellAppr)
        {
            if (string.IsNullOrEmpty(shellAppr))
                return null;
            
            return (shellList.FirstOrDefault(i => Match(shellAppr, i.shellAppr)))?.shell;
        }

        /// <summary>
        /// Keys starting with "appearance." match when they end with the entry's EDN-style form,
        /// and any other key must equal the entry exactly.
        /// </summary>
        private static bool Match(string target, string origin)
        {
            if (target.StartsWith("appearance."))
            {
                return target.EndsWith(origin.ToEdnStyleString());
            }

            return string.Equals(target, origin);
        }
    }
}
