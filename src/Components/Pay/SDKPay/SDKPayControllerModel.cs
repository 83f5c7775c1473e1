/*
 * Message that carries a payment type, an order and a completion callback to the SDK payment view,
 * sent on the store event channel.
 */
using System;
using Generic.Store;
using GameBase;

namespace Components.Pay.SDKPay
{
    [EventQueueMessage("", "game", Channel = "game.store")]
    public class SDKPayControllerModel
    {
        public PayType type;
        public IOrder order;
        public Action<PaymentFinishMsg> onPayDone;

        public SDKPayControllerModel(PayType payType, IOrder order, Action<PaymentFinishMsg> onPayDone)
        {
            this.type = payType;
            this.order = order;
            this.onPayDone = onPayDone;
        }
        
        /// <summary>
        /// Any channel other than wechatApp and aliApp keeps the PayType.none set by the chained
        /// constructor.
        /// </summary>
        public SDKPayControllerModel(PayChannel payChannel, IOrder order, Action<PaymentFinishMsg> onPayDone) 
            : this(PayType.none, order, onPayDone)
        {
            if (payChannel == PayChannel.wechatApp)
            {
                this.type = PayType.weixin_app;
            }
            else if (payChannel == PayChannel.aliApp)
            {
                this.type = PayType.ali_app;
            }
        }
    }
}
