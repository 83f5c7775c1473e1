/*
 * Shows a window with the item name, the price and one button per supported channel; pressing a
 * channel or the close button hides the window and calls the matching callback.
 */
using System;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Pay.View
{
    public class PayChannelView : ModelingViewInTime<PayChannelView.Model>
    {
        [Serializable]
        public class Model
        {
            public string seedName;
            public long seedPrice;
            public PayChannel[] supportChannels;
            public Action<PayChannel> onSelect;
            public Action onCancel;
        }

        [SerializeField] Text seedNameText;
        [SerializeField] Text seedPriceText;
        [SerializeField] ButtonView closeBtn;
        [ArrayLabel(typeof(PayChannel))]
        [SerializeField] ButtonView[] channelBtns;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            ShowWindow();
            seedNameText.text = model.seedName;
            // The price is in hundredths: 1990 shows as 19.9 and 1000 as 10, since "0.##" drops
            // trailing zeros.
            seedPriceText.text = string.Format("￥ {0}元", (model.seedPrice / 100d).ToString("0.##"));
            closeBtn.SetSingleListener(() =>
            {
                CloseWindow();
                model.onCancel?.Invoke();
            });
            
            // All buttons are hidden first so buttons from an earlier model do not stay visible.
            channelBtns.ForEach(btn => btn.show = false);
            for (int i = 0; i < model.supportChannels.Length; i++)
            {
                // Copied to a local in each pass so every button's closure keeps its own channel.
                var channel = model.supportChannels[i];
                // Buttons are indexed by the channel's enum value, so the array order must follow
                // PayChannel.
                var btn = channelBtns[(int) channel];
                btn.show = true;
                btn.SetSingleListener(() =>
                {
                    CloseWindow();
                    model.onSelect(channel);
                });
            }
        }

        private void ShowWindow()
        {
            this.gameObject.SetActive(true);
        }

        private void CloseWindow()
        {
            this.gameObject.SetActive(false);
        }
    }
}
