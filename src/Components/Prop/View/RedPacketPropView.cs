/*
 * Extends the prop view with a money label for red-packet amounts. The reward path shows that
 * reward's amount. The property path clears the label and then shows the amount of the first
 * RedPacket reward, if there is one.
 */
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Utils;
using UnityEngine;

namespace Components.Prop.View
{
    public class RedPacketPropView : PropView
    {
        public TextMesh moneyText;

        /// <summary>
        /// Appearance的提示文本格式
        /// </summary>
        public string formatStr = "{0:0.##}元";

        protected override void UpdateRewardAppr(PropertyReward reward)
        {
            base.UpdateRewardAppr(reward);
            SetRedPacketAmount(reward.redPacketAmount);
        }
        
        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            // Clearing before the search leaves the label empty when the property has no RedPacket
            // reward.
            ResetMoneyText();
            for (int i = 0; i < prop.rewards.SafeLength(); i++)
            {
                if (prop.rewards[i].type == PropertyRewardType.RedPacket)
                {
                    SetRedPacketAmount(prop.rewards[i].redPacketAmount);
                    return;
                }
            }
        }
        
        private void ResetMoneyText()
        {
            moneyText.text = string.Empty;
        }
        
        private void SetRedPacketAmount(long amount)
        {
            // The amount is divided by 100.0 before formatting; for example 500 shows "5元" and
            // 1999 shows "19.99元" with the default format.
            moneyText.text = string.Format(formatStr, amount / 100.0);
        }
    }
}
