/*
 * Displays a shared red-packet prop, taking the sender, activity name, wish and reward from the
 * prop's first GiftWithText reward. Depending on isReceived and isPC, exactly one of three parts
 * is visible: a WeChat share tip, a PC QR-code scan part with a cancel button, or a received part
 * that names the receiver and has a confirm button. Showing plays the in-animation of every
 * uiAnims entry, and hiding plays their out-animation instead.
 */
using System;
using System.Linq;
using Components.Prop;
using Components.QRCode;
using Components.UI;
using Components.UIAnimation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Nornerio.Bamboo.Prop.Data;

namespace Components.Prop.View
{
	/// <summary>
	///		红包道具分享视图
	/// </summary>
    public class RedPacketPropShareView : ModelingViewInTime<RedPacketPropShareView.Model>
    {
        [Serializable]
        public class Model
        {
            public bool isShow;
            public Property redPacketProp;
            public string redPacketUrl;
            
            /// <summary>
            /// Switches the view to the received part; receiptUserName and onConfirm are only used
            /// then.
            /// </summary>
            public bool isReceived;
            public string receiptUserName;

            public Action onConfirm;
            
            /// <summary>
            /// Chooses the QR-code scan part over the WeChat tip while the packet is not yet
            /// received.
            /// </summary>
            public bool isPC;
            public Action onClosePCScan;
        }

        [SerializeField] private FlagView senderNameView;
        [SerializeField] private FlagView actNameView;
        [SerializeField] private FlagView wishingView;

        [SerializeField] private RedPacketPropView redPacketPropView;
        
        [SerializeField] private UIAnimationInOutPlaylist[] uiAnims;
        
        [SerializeField] private FlagView receiptUserNameView;
        [SerializeField] private ButtonView confirmBtn;
        
        [SerializeField] private GameObject wechatShareTipPart;
        
        [SerializeField] private GameObject pcScanPart;
        [SerializeField] private QRCodeView pcScanQRCodeView;
        [SerializeField] private ButtonView cancelPCScanBtn;
        
        [SerializeField] private GameObject getPart;
        
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            this.gameObject.SetActive(model.isShow);

            if (!model.isShow)
            {
                foreach (var uiAnim in uiAnims)
                {
                    uiAnim.PlayOut();
                }
                return;
            }
            
            // LINQ First throws when the prop has no GiftWithText reward, so such a reward is
            // required whenever isShow is true.
            var reward = model.redPacketProp.rewards.First(x => x.type == PropertyRewardType.GiftWithText);
            
            senderNameView.Show(reward.redPacketSender);
            actNameView.Show(reward.redPacketActName);
            wishingView.Show(reward.redPacketWishing);
            
            redPacketPropView.UpdateReward(reward);
            
            wechatShareTipPart.SetActive(!model.isReceived && !model.isPC);
            
            var showPCScanPart = !model.isReceived && model.isPC;
            SetPCScanPart(showPCScanPart, model);
            
            getPart.SetActive(model.isReceived);
            
            // The confirm listener is only rebound for received packets; otherwise the button sits
            // in the hidden part.
            if (model.isReceived)
            {
                receiptUserNameView.Show(model.receiptUserName);
                confirmBtn.SetSingleListener(() =>
                {
                    model.onConfirm?.Invoke();
                });
            }

            foreach (var uiAnim in uiAnims)
            {
                uiAnim.PlayIn();
            }
        }

        private void SetPCScanPart(bool showPCScanPart, Model model)
        {
            pcScanPart.SetActive(showPCScanPart);
            if (showPCScanPart)
            {
                cancelPCScanBtn.SetSingleListener(() =>
                {
                    model.onClosePCScan?.Invoke();
                });
                // The QR code encodes redPacketUrl, so the URL must be set whenever the PC part is
                // shown.
                pcScanQRCodeView.Show(model.redPacketUrl);
            }
        }
    }
}
