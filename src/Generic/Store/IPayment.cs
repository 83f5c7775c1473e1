/*
 * Payment contracts: PayType is a bit set of pay channels, IPayMethod reports whether it supports
 * a type and pays an IOrder that exposes orderid and bussinessid, and PaymentFinishMsg reports the
 * outcome on game.store.
 */
using System;

namespace Generic.Store
{
    [Flags]
    public enum PayType
    {
        none = 0,
        /// <summary>
        /// Bits 1, 2 and 4 combine, e.g. weixin_app|ali_app = 3.
        /// </summary>
        weixin_app = 1 << 0,
        ali_app = 1 << 1,
        weixin_scan = 1 << 2,
    }

    public interface IOrder
    {
        string orderid { get; }

        string bussinessid { get; }

    }

    public interface IPayMethod
    {
        bool SupportPayType(PayType payType);

        void Pay(IOrder order);
    }

    /// <summary>
    /// 支付完成
    /// </summary>
    [GameBase.EventQueueMessage("", "game", Channel="game.store")]
    public struct PaymentFinishMsg
    {
        public bool Success;
        public string Error;
    }
}
