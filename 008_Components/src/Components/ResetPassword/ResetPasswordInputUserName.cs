using System;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The first step of the phone route: the account name and the picture code (OnNext gets both).
    /// </summary>
    public class ResetPasswordInputUserName : ModelingView<ResetPasswordInputUserName.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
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
