/*
 * Shows a seed's price as an icon plus an amount, hides itself when no seed is given, and shows a
 * free label without an icon for a zero price.
 */
using Nornerio.Bamboo.Prop.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Prop.View
{
	/// <summary>
	///		种子价格详情
	/// </summary>
	public class SeedPriceDetailView : MonoBehaviour
    {
        /// <summary>
        /// 种子价格类型图标，按class SeedPriceType定义的顺序配置
        /// </summary>
        [ArrayLabel(typeof(SeedPriceType))]
        public Sprite[] priceTypeIconConfigs;
        public Image priceTypeImg;
        public Text priceAmountText;
        
        public void ShowPriceDetail(PropertySeed seed)
        {
            if (seed == null)
            {
                gameObject.SetActive(false);
                return;
            }
            // A zero price shows as free with no icon, and the object is made active
            // before returning.
            if (seed.seedPrice == 0)
            {
                priceTypeImg.gameObject.SetActive(false);
                priceAmountText.text = "免费";
                gameObject.SetActive(true);
                return;
            }
            else
            {
                if (seed.seedPriceType == SeedPriceType.Money)
                {
                    // Money prices are in hundredths: 150 becomes "1.5元", 100 becomes "1元" and
                    // 1234 becomes "12.34元".
                    priceAmountText.text = $"{(seed.seedPrice / 100.0d).ToString("0.##")}元";
                }
                else
                {
                    // Any other price type is shown as the raw integer.
                    priceAmountText.text = seed.seedPrice.ToString();
                }
                // The enum's integer value indexes the icon array directly.
                priceTypeImg.sprite = priceTypeIconConfigs[(int) seed.seedPriceType];
                priceTypeImg.gameObject.SetActive(true);
            }
            
            gameObject.SetActive(true);
        }
    }
}
