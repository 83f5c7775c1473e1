/*
 * Binds the button on each model update, replacing any earlier listener with one that calls the
 * model's onClick.
 */
using Components.UI;

namespace Components.Store.View
{
    public class CoinToMoneyView : ModelingViewInTime<CoinToMoneyModel>
    {
        public ButtonView btn;
        protected override void UpdateModel(CoinToMoneyModel model, ref float timeTaken)
        {
            // model.onClick is read at click time, so a later change to the field is picked up.
            btn.SetSingleListener(()=>model.onClick());
        }
    }
}
