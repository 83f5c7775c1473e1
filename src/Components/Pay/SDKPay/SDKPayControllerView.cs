/*
 * Takes an SDK payment request and passes its order to the first IPayMethod component on this
 * object that supports its type. The store event dispatcher later delivers PaymentFinishMsg to
 * didReceive, which forwards it to the callback of the latest request.
 */
using System;
using Generic.Store;

namespace Components.Pay.SDKPay
{
    public class SDKPayControllerView : ModelingViewInTime<SDKPayControllerModel>
    {
        private IPayMethod[] methods;
        private Action<PaymentFinishMsg> onPayDone;

        protected override void UpdateModel(SDKPayControllerModel model, ref float timeTaken)
        {
            // Replaced on every model, so a finish message goes to the most recent request's
            // callback.
            this.onPayDone = model.onPayDone;
            var method = GetMethod(model.type);
            if (method == null)
            {
                DebugWrapper.LogErrorFormat("No pay controller for {0}", model.type);
            }
            else
            {
                method.Pay(model.order);
            }
        }

        IPayMethod GetMethod(PayType type)
        {
            // The methods are looked up and the view registered for store events on first use
            // only, so didReceive gets no messages before the first request.
            if (methods == null)
            {
                this.methods = GetComponents<IPayMethod>();
                GameBase.EventDispatcher.Instance.RegisterReceiver("store", this);
            }

            foreach (var meta in methods)
            {
                if (meta.SupportPayType(type)) return meta;
            }

            return null;
        }

        public void didReceive(PaymentFinishMsg msg, long time)
        {
            this.onPayDone?.Invoke(msg);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameBase.EventDispatcher.Instance.UnregisterReceiver("store", this);
        }
    }
}
