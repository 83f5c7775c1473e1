/*
 * Shows a phone-redeem reward's price on a set of text meshes and tints the mesh material with the
 * reward's color. When given a property, it clears every price text and then renders only the
 * first reward of type PhoneRedeem through the reward path. When given a single reward, it formats
 * that reward's amount into every text and applies its color.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Utils;
using UnityEngine;
using ViewComponents.Data;

namespace Components.Prop.View
{
    public class PhoneRedeemRewardPreview : PropAndRewardObject
    {
        public TextMesh[] redeemPriceTexts;
        public MeshRenderer meshRenderer;

        /// <summary>
        /// Appearance的提示文本格式
        /// </summary>
        public string formatStr = "{0:0.##}￥";

        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            // Clearing first means a property with no PhoneRedeem reward leaves all price texts
            // empty instead of showing a previous value.
            ResetRedeemPriceTexts();
            for (int i = 0; i < ArrayExt.SafeLength(prop.rewards); i++)
            {
                if (prop.rewards[i].type == PropertyRewardType.PhoneRedeem)
                {
                    UpdateRewardAppr(prop.rewards[i]);
                    // Stops at the first match, so any later PhoneRedeem rewards on the same
                    // property are ignored.
                    return;
                }
            }
        }
        
        private void ResetRedeemPriceTexts()
        {
            foreach (var item in redeemPriceTexts)
            {
                item.text = String.Empty;
            }
        }
        
        protected override void UpdateRewardAppr(PropertyReward propertyReward)
        {
            // The amount is divided by 100.0 before formatting; for example 1250 becomes 12.5 and,
            // with the default "{0:0.##}￥", shows "12.5￥", since the 0.## pattern drops trailing
            // zeros.
            var priceStr = string.Format(formatStr, propertyReward.phoneRedeemAmout / 100.0);

            for (int i = 0; i < redeemPriceTexts.Length; i++)
            {
                redeemPriceTexts[i].text = priceStr;
            }
            
            SetColor(propertyReward.rewardColor);
        }
        
        private void SetColor(string colorValueStr)
        {
            // The tint is applied only when the string is non-empty and parses as a hex color;
            // otherwise the material keeps its current mask color.
            if (!string.IsNullOrEmpty(colorValueStr) && ColorString.Hex2Color(colorValueStr, out var color))
            {
                // In Unity, reading meshRenderer.material gives this renderer its own material
                // instance, so the tint does not spread to other objects sharing the asset.
                var material = meshRenderer.material;
                if (material.GetColor("_MaskColor") != color)
                {
                    material.SetColor("_MaskColor", color);
                }
            }
        }
    }
}
