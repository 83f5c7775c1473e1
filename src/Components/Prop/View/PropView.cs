/*
 * Displays either a property or a single reward. Both paths call the base update, recolor a
 * material from a hex string, push item seeds to an optional stored-item view, and toggle which of
 * two game objects is active. The property path gathers seeds from all its rewards, while the
 * reward path uses that reward's own seeds. Fields marked AllowNone are null-checked before use.
 */
using System.Linq;
using Components.Attributes;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Utils;
using UnityEngine;

namespace Components.Prop.View
{
    public class PropView : PropAndRewardObject
    {
        [Header("道具/奖励区分")]
        public GameObject goProp;
        public GameObject goReward;
        
        [AllowNone]
        [Header("变色")]
        public MeshRenderer meshRenderer;
        public string materialColorName;
        
        [AllowNone]
        [Header("直存属性")]
        public PropStoredView storedView;

        protected override void UpdateRewardAppr(PropertyReward reward)
        {
            base.UpdateRewardAppr(reward);
            ChangeColor(reward.rewardColor);
            //直存属性界面
            ShowStoredProp(reward.GetSafeItemSeeds());
            // Passing false shows goReward and hides goProp.
            SwitchPropOrReward(false);
        }
        
        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            ChangeColor(prop.color);
            //直存属性界面
            ShowStoredProp(prop.rewards.SelectMany(reward => reward.GetSafeItemSeeds()));
            SwitchPropOrReward(true);
        }

        /// <summary>
        /// 切换道具/奖励区分
        /// </summary>
        /// <param name="isProp"></param>
        private void SwitchPropOrReward(bool isProp)
        {
            // Each object is optional; a missing one is skipped and only the other one toggles.
            if (goProp != null)
            {
                goProp.SetActive(isProp);
            }
            if (goReward != null)
            {
                goReward.SetActive(!isProp);
            }
        }

        /// <summary>
        /// 道具样式变色
        /// </summary>
        private void ChangeColor(string propColor)
        {
            if (meshRenderer == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(propColor) && ViewComponents.Data.ColorString.Hex2Color(propColor, out var color))
            {
                var material = meshRenderer.material;
                // materialColorName names the shader property being tinted, and the color is
                // written only when it differs from the current value.
                if (material.GetColor(materialColorName) != color)
                {
                    material.SetColor(materialColorName, color);
                }
            }
        }

        private void ShowStoredProp(System.Collections.Generic.IEnumerable<Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed.IUserItemSeed> itemDatas)
        {
            if (storedView == null)
            {
                return;
            }

            // ToArray materializes the sequence once, because the model holds an array that the
            // hub then walks.
            storedView.UpdateModel(
                new PropStoredView.Model()
                {
                    itemDatas = itemDatas.ToArray()
                });
        }
    }
}
