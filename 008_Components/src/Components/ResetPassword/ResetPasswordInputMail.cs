using System;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The mail route: the address and the picture code (OnNext gets both).
    /// </summary>
    public class ResetPasswordInputMail : ModelingView<ResetPasswordInputMail.Model>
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
