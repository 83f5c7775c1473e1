using System;
using System.Threading.Tasks;

namespace Components.ResetPassword
{
    /// <summary>
    /// Tells the phone reset succeeded; OnLogin logs in with the new password.
    /// </summary>
    public class ResetPasswordSuccByPhoneWindow : ModelingView<ResetPasswordSuccByPhoneWindow.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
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
