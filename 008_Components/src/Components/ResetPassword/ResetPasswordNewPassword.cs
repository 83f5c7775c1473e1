using System;
using System.Threading.Tasks;

namespace Components.ResetPassword
{
    /// <summary>
    /// The new-password step; OnNext gets the password typed, OnClose cancels.
    /// </summary>
    public class ResetPasswordNewPassword : ModelingView<ResetPasswordNewPassword.Model>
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
            public string Title;
            public string ErrorTip;
            public Action OnClose;
            public Action<string> OnNext;
        }
    }
}
