/*
 * Holds the settings and callbacks for a reward or prop list. The datas property keeps two
 * separate arrays and reads or writes the one chosen by isSelectable at that moment. As a result,
 * each array only changes when datas is set while isSelectable has the matching value.
 */
using System;
using System.Linq;
using Components.Prop.Extension;
using Nornerio.Bamboo.Prop.Data;

namespace Components.Prop.View
{
    public class PropRewardListModel
    {
        public PropEffectMode EffectMode;
        public bool isShow = false;
        public bool usePreIdx = false;
        public bool isSelectable = false;
        public Action<IPropViewItem> clickItemCall;
        public Action onPressDragProp;
        public Action<Property, string> onDragPropToUser;
        public Action ClickPropStore;
        public RewardSelectOption selectedOption;

        private IPropViewItem[] selectableDatas;
        private IPropViewItem[] fixedDatas;

        public IPropViewItem[] datas
        {
            get
            {
                if (isSelectable)
                {
                    return selectableDatas;
                }
                else
                {
                    return fixedDatas;
                }
            }
            set
            {
                // Only the first element's type is checked: null, empty or non-RewardItem arrays
                // are stored unchanged in fixed mode and ignored in selectable mode, leaving
                // selectableDatas as it was. When the first element is a RewardItem, every element
                // must be one, or Cast fails.
                if (value.SafeLength() == 0 || !(value[0] is RewardItem))
                {
                    if(!isSelectable)
                    {
                        fixedDatas = value;
                    }
                    return;
                }
                var rewardItems = value.Cast<RewardItem>();
                // Selectable mode expands each SelectableReward into one entry per option; for
                // example, two such rewards with 3 and 2 options give 5 entries, and other reward
                // types are dropped.
                if (isSelectable)
                {
                    //抽奖列表中的抽奖类型 需要拆分出来单独显示
                    selectableDatas = rewardItems.Where(v => v.reward.type == PropertyRewardType.SelectableReward)
                        .SelectMany(v => v.reward.rewardSelectOptions)
                        .Select(v => new SelectableRewardItem() { option = v })
                        .ToArray();
                }
                else
                {
                    // Fixed mode keeps every reward that is not selectable; the RewardItem[] is
                    // stored through array covariance.
                    fixedDatas = rewardItems.Where(v => v.reward.type != PropertyRewardType.SelectableReward).ToArray();
                }
            }
        }
    }
}
