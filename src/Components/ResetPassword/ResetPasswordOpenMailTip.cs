/*
 * UpdateView shows or hides the panel and, when shown, writes the mail address and the effect time
 * as given strings, null as empty, and binds the go-to-mail and close buttons to the model.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// Tells the reset mail went out and how long its link holds; OnGotoMail opens the mail site.
    /// </summary>
    public class ResetPasswordOpenMailTip : ModelingView<ResetPasswordOpenMailTip.Model>
    {
        [SerializeField] private Text mailAddrText = null;
        [SerializeField] private Text effectTimeText = null;
        [SerializeField] private Button gotoMailButton = null;
        [SerializeField] private Button closeButton = null;

        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            mailAddrText.text = model.MailAddr ?? string.Empty;
            // EffectTime is shown as the model formats it; this view does no time formatting.
            effectTimeText.text = model.EffectTime ?? string.Empty;
            gotoMailButton.onClick.SetEvent(() => model.OnGotoMail());
            closeButton.onClick.SetEvent(() => model.OnClose());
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
