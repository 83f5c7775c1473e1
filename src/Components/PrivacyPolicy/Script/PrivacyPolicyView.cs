/*
 * Renders the privacy policy dialog from a published model. A model with IsShow false hides the
 * dialog; any other model fills the description and binds the agree and disagree buttons to the
 * model's actions.
 */
using System;
using Components.UI;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace Components.PrivacyPolicy.Script
{
    public class PrivacyPolicyView : ModelingView<PrivacyPolicyView.Model>
    {
        public class Model
        {
            public bool IsShow;
            public string Description;

            public Action OnClickAgree;
            public Action OnClickDisagree;
        }

        [UnityEngine.SerializeField]
        private FlagView agreeButton;
        [UnityEngine.SerializeField]
        private FlagView disagreeButton;
        [UnityEngine.SerializeField]
        private FlagView description;

        public override Task UpdateView(Model model)
        {
            // Hide models need only IsShow; their text and actions are never read.
            if (!model.IsShow)
            {
                gameObject.SetActive(false);
                return Task.CompletedTask;
            }
            gameObject.SetActive(true);
            
            description.txtInfo.text = model.Description ?? model.Description;
            // The lambdas read the model's actions at click time, so null actions make the buttons
            // do nothing.
            agreeButton.SetSingleListener(() => { model.OnClickAgree?.Invoke(); });
            disagreeButton.SetSingleListener(() => { model.OnClickDisagree?.Invoke(); });
            return Task.CompletedTask;
        }
    }
}
