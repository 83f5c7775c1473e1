using System;
using System.Threading.Tasks;

namespace Components.ResetPassword
{
    /// <summary>
    /// Tells the reset mail went out and how long its link holds; OnGotoMail opens the mail site.
    /// </summary>
    public class ResetPasswordOpenMailTip : ModelingView<ResetPasswordOpenMailTip.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public string MailAddr;
            public string EffectTime;
            public Action OnClose;
            public Action OnGotoMail;
        }
    }
}
