/*
 * UpdateView shows or hides the panel and, when shown, writes the user name (null as empty) and
 * binds the login and close buttons to this model's callbacks.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// Tells the phone reset succeeded; OnLogin logs in with the new password.
    /// </summary>
    public class ResetPasswordSuccByPhoneWindow : ModelingView<ResetPasswordSuccByPhoneWindow.Model>
    {
        [SerializeField] private Text userNameText = null;
        [SerializeField] private Button loginButton = null;
        [SerializeField] private Button closeButton = null;

        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            // A hidden panel returns before rebinding, so the buttons keep the last shown model's
            // callbacks.
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            userNameText.text = model.UserName ?? string.Empty;
            loginButton.onClick.SetEvent(() => model.OnLogin());
            closeButton.onClick.SetEvent(() => model.OnClose());
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public string UserName;
            public Action OnClose;
            public Action OnLogin;
        }
    }
}
