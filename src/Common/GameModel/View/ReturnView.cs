/*
 * Binds the return button to the latest ReturnModel: it enables the button according to canReturn
 * and runs onReturn when clicked.
 */
using Components;
using Components.UI;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common.GameModel.View
{
    public class ReturnView : ModelingViewInTime<ReturnModel>
    {
        public ButtonView btnReturn;


        protected override void UpdateModel(ReturnModel model, ref float timeTaken)
        {
            btnReturn.button.interactable = model.canReturn;
            // Removing old listeners ensures only the newest model's onReturn runs on click, not
            // one per earlier update.
            btnReturn.onClick.RemoveAllListeners();
            btnReturn.onClick.AddListener(() =>
            {
                if (model.onReturn != null)
                    model.onReturn();
            });
        }
    }
}
