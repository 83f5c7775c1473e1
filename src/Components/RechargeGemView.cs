/*
 * Binds a recharge button to the click action of its model each time the model view updates.
 */
using UnityEngine;
using UnityEngine.UI;
using Components;

namespace Components
{
public class RechargeGemView : ModelingViewInTime<RechargeGemModel>
{
    public Button button;

    protected override void UpdateModel(RechargeGemModel model, ref float timeTaken)
    {
        // Clearing first makes repeated updates replace the handler instead of stacking several.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(model.onClick.ToUnityAction());
    }
}
}
