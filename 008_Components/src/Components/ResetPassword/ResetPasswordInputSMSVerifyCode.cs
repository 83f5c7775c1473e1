using System;
using System.Threading.Tasks;

namespace Components.ResetPassword
{
    /// <summary>
    /// The SMS code step, with the bound phone and the seconds left before a new code may be asked for.
    /// </summary>
    public class ResetPasswordInputSMSVerifyCode : ModelingView<ResetPasswordInputSMSVerifyCode.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public string ErrorTipStr;
            public string PhoneNum;
            public long CooldownInSecond;
            public Action<string> OnNext;
            public Action OnRefreshPhoneVerifyCode;
            public Action<string> OnCheckPhoneVerifyCode;
            public Action OnClose;
            public Action OnGoBack;
            public Action OnResetByMail;
            public Action OnResetByWechat;
        }
    }
}
