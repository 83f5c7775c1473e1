/*
 * UpdateView applies one Model: it shows or hides the panel and, when shown, clears the code
 * field, shows the error tip and points each button at the model's callbacks. The mail field keeps
 * its text across updates, and isRefresh asks the model to load a new picture at once.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The mail route: the address and the picture code (OnNext gets both).
    /// </summary>
    public class ResetPasswordInputMail : ModelingView<ResetPasswordInputMail.Model>
    {
        [SerializeField] private InputField mailInput = null;
        [SerializeField] private InputField verifyCodeInput = null;
        [SerializeField] private RawImage verifyCodeImage = null;
        [SerializeField] private Button refreshVerifyCodeButton = null;
        [SerializeField] private Text errorTipText = null;
        [SerializeField] private Button nextButton = null;
        [SerializeField] private Button closeButton = null;
        [SerializeField] private Button goBackButton = null;
        [SerializeField] private Button resetByPhoneButton = null;
        [SerializeField] private Button resetByWechatButton = null;

        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            // A hidden panel returns here, so its fields and button bindings stay as the last
            // shown update left them.
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            verifyCodeInput.text = string.Empty;
            errorTipText.text = model.ErrorTipStr ?? string.Empty;
            // The lambda reads both fields when clicked, so OnNext gets what is typed then, not
            // what was there at binding time.
            nextButton.onClick.SetEvent(() => model.OnNext(mailInput.text, verifyCodeInput.text));
            // The RawImage is handed over so the model's callback can put the new picture into it.
            refreshVerifyCodeButton.onClick.SetEvent(() => model.OnRefreshVerifyCode(verifyCodeImage));
            closeButton.onClick.SetEvent(() => model.OnClose());
            goBackButton.onClick.SetEvent(() => model.OnGoBack());
            resetByPhoneButton.onClick.SetEvent(() => model.OnResetByPhone());
            resetByWechatButton.onClick.SetEvent(() => model.OnResetByWechat());
            if (model.isRefresh)
            {
                model.OnRefreshVerifyCode(verifyCodeImage);
            }
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public bool isRefresh;
            public string ErrorTipStr;
            public Action<string, string> OnNext;
            public Action<RawImage> OnRefreshVerifyCode;
            public Func<string, IObservable<bool>> OnCheckVerifyCode;
            public Action OnClose;
            public Action OnGoBack;
            public Action OnResetByPhone;
            public Action OnResetByWechat;
        }
    }
}
