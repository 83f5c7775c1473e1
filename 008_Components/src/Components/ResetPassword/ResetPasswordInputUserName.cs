using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The first step of the phone route: the account name and the picture code (OnNext gets both).
    /// </summary>
    public class ResetPasswordInputUserName : ModelingView<ResetPasswordInputUserName.Model>
    {
        [SerializeField] private InputField userNameInput = null;
        [SerializeField] private InputField verifyCodeInput = null;
        [SerializeField] private RawImage verifyCodeImage = null;
        [SerializeField] private Button refreshVerifyCodeButton = null;
        [SerializeField] private Text errorTipText = null;
        [SerializeField] private Button nextButton = null;
        [SerializeField] private Button closeButton = null;
        [SerializeField] private Button goBackButton = null;
        [SerializeField] private Button resetByMailButton = null;
        [SerializeField] private Button resetByWechatButton = null;

        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            userNameInput.text = model.UserName ?? string.Empty;
            verifyCodeInput.text = string.Empty;
            errorTipText.text = model.ErrorTipStr ?? string.Empty;
            Listen(nextButton, () => model.OnNext(userNameInput.text, verifyCodeInput.text));
            Listen(refreshVerifyCodeButton, () => model.OnRefreshVerifyCode(verifyCodeImage));
            Listen(closeButton, model.OnClose);
            Listen(goBackButton, model.OnGoBack);
            Listen(resetByMailButton, model.OnResetByMail);
            Listen(resetByWechatButton, model.OnResetByWechat);
            if (model.isRefresh)
            {
                model.OnRefreshVerifyCode(verifyCodeImage);
            }
            return Task.CompletedTask;
        }

        private static void Listen(Button button, Action action)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => action());
        }

        public class Model
        {
            public bool isShow;
            public bool isRefresh;
            public string ErrorTipStr;
            public string UserName;
            public Action<string, string> OnNext;
            public Action<RawImage> OnRefreshVerifyCode;
            public Action OnClose;
            public Action OnGoBack;
            public Action OnResetByMail;
            public Action OnResetByWechat;
        }
    }
}
