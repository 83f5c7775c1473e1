/*
 * UpdateView shows or hides the panel and, when shown, fills title, user name and error tip from
 * the model, clears the password and binds the two buttons; null texts show as empty.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The new-password step; OnNext gets the password typed, OnClose cancels.
    /// </summary>
    public class ResetPasswordNewPassword : ModelingView<ResetPasswordNewPassword.Model>
    {
        [SerializeField] private Text titleText = null;
        [SerializeField] private Text userNameText = null;
        [SerializeField] private InputField passwordInput = null;
        [SerializeField] private Text errorTipText = null;
        [SerializeField] private Button nextButton = null;
        [SerializeField] private Button closeButton = null;

        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            titleText.text = model.Title ?? string.Empty;
            userNameText.text = model.UserName ?? string.Empty;
            // Cleared on each shown update, so a password typed before an error is not kept.
            passwordInput.text = string.Empty;
            errorTipText.text = model.ErrorTip ?? string.Empty;
            // The password is read when clicked, so OnNext gets what is typed then.
            nextButton.onClick.SetEvent(() => model.OnNext(passwordInput.text));
            closeButton.onClick.SetEvent(() => model.OnClose());
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public string UserName;
            public string Title;
            public string ErrorTip;
            public Action OnClose;
            public Action<string> OnNext;
        }
    }
}
