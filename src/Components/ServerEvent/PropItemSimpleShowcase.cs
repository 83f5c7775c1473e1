/*
 * Holds a prop view item and shows its name on the optional Name view: a PropItem's prop name or a
 * RewardItem's reward name. Other item types leave Name unchanged.
 */
using Components.Attributes;
using Components.Prop;
using Components.Prop.Extension;
using Components.Prop.View;
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;

namespace Components.ServerEvent
{
    public class PropItemSimpleShowcase : MonoBehaviour
    {
        public IPropViewItem prop;
        [AllowNone]
        public Components.UI.FlagView Name;
        public Transform RewardRoot;

        public void UpdateName()
        {
            // Name may be left unassigned, in which case nothing is shown.
            if (Name == null) return;
            var propertyItem = prop as PropItem;
            if (propertyItem != null)
            {
                Name.Show(propertyItem.prop.name);
            }
            else
            {
                var rewardItem = prop as RewardItem;
                if (rewardItem != null)
                {
                    Name.Show(rewardItem.reward.GetName());
                }
            }
        }
    }
}
