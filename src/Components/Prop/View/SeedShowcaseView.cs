/*
 * Fills a showcase with seeds. For each seed it builds a price label and a price icon type, wires
 * a click back to the model, creates the seed's prop under a supplied transform, and passes an
 * optional color config chosen by the seed's appearance level. A zero price becomes a free label,
 * and only the RMB type is formatted as a decimal amount.
 */
using System.Threading.Tasks;
using Components.Attributes;
using Nornerio.Bamboo.Prop.Data;
using Prop.SeedShowcase;
using UnityEngine;

namespace Components.Prop.View
{
    /// <summary>
    /// 种子展示界面对象（价格仅处理了人民币情况）
    /// </summary>
    public class SeedShowcaseView : ModelingView<SeedShowcaseModel>
    {
        [SerializeField] private ShowcaseView _showcaseView;
        [SerializeField] private PropAndRewardObjectConfig _config;
        [AllowNone, SerializeField] private PropAppearanceLevelConfig _levelConfig;
        
        public override Task UpdateView(SeedShowcaseModel model)
        {
            return _showcaseView.UpdateView<PropertySeed>(model, (view, seed) =>
            {
                var (price, priceType) = GetPriceDetail(seed.seedPrice, seed.seedPriceType);
                return view.UpdateView(seed.name, price, priceType, () =>
                {
                    model.OnClickItem(seed);
                }, p => _config.CreateProp(seed, p, false).transform, 
                _levelConfig != null
                    ? _levelConfig.GetColorConfig(seed.Appearance.Level, PropAppearanceLevelConfig.LevelConfigType.Store)
                    : default);
            });
        }

        private (string price, ShowcaseSingleView.PriceImageType) GetPriceDetail(long seedPrice, SeedPriceType seedPriceType)
        {
            ShowcaseSingleView.PriceImageType price;
            string value;
            // A zero price shows "免费" with no price icon, whatever the price type is.
            if (seedPrice == 0)
            {
                price = ShowcaseSingleView.PriceImageType.None;
                value = "免费";
            }
            else
            {
                if (seedPriceType == SeedPriceType.RMB)
                {
                    // For example, 1999 becomes "19.99元" and 100 becomes "1元".
                    value = $"{seedPrice / 100.0:0.##}元";
                }
                else
                {
                    value = seedPrice.ToString();
                }

                // The icon type is a direct numeric cast of the seed price type, so the two enums'
                // values must line up.
                price = (ShowcaseSingleView.PriceImageType)seedPriceType;
            }

            return (value, price);
        }
    }
}
