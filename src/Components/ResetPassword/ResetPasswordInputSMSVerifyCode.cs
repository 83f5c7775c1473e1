/*
 * UpdateView shows or hides the panel and, when shown, fills the phone and error tip, clears the
 * code field, binds the buttons and the end-edit check to the model, and restarts the resend
 * countdown from CooldownInSecond.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Components.ResetPassword
{
    /// <summary>
    /// The SMS code step, with the bound phone and the seconds left before a new code may be asked for.
    /// </summary>
    public class ResetPasswordInputSMSVerifyCode : ModelingView<ResetPasswordInputSMSVerifyCode.Model>
    {
        [SerializeField] private Text phoneNumText = null;
        [SerializeField] private InputField verifyCodeInput = null;
        [SerializeField] private Button getVerifyCodeButton = null;
        [SerializeField] private Text cooldownText = null;
        [SerializeField] private Text errorTipText = null;
        [SerializeField] private Button nextButton = null;
        [SerializeField] private Button closeButton = null;
        [SerializeField] private Button goBackButton = null;
        [SerializeField] private Button resetByMailButton = null;
        [SerializeField] private Button resetByWechatButton = null;

        public override Task UpdateView(Model model)
        {
            // Deactivating the object stops a running countdown; the next shown update starts a
            // new one.
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                return Task.CompletedTask;
            }

            phoneNumText.text = model.PhoneNum ?? string.Empty;
            verifyCodeInput.text = string.Empty;
            errorTipText.text = model.ErrorTipStr ?? string.Empty;
            nextButton.onClick.SetEvent(() => model.OnNext(verifyCodeInput.text));
            getVerifyCodeButton.onClick.SetEvent(() => model.OnRefreshPhoneVerifyCode());
            // Cleared first so repeated updates don't stack end-edit handlers that would also call
            // earlier models.
            verifyCodeInput.onEndEdit.RemoveAllListeners();
            // End-edit runs when the field loses focus or is submitted, so the check also runs on
            // empty text.
            verifyCodeInput.onEndEdit.AddListener(code => model.OnCheckPhoneVerifyCode(code));
            closeButton.onClick.SetEvent(() => model.OnClose());
            goBackButton.onClick.SetEvent(() => model.OnGoBack());
            resetByMailButton.onClick.SetEvent(() => model.OnResetByMail());
            resetByWechatButton.onClick.SetEvent(() => model.OnResetByWechat());
            // Stops the previous countdown so two never write the button and text at once; this
            // also stops any other coroutine on this behaviour.
            StopAllCoroutines();
            StartCoroutine(CountDown(model.CooldownInSecond));
            return Task.CompletedTask;
        }

        // A new code may be asked for once the cooldown has run out; till then the seconds left are shown.
        private IEnumerator CountDown(long seconds)
        {
            // With 3 the text shows 3s, 2s and 1s for a second each, then the button comes on;
            // with 0 or less it comes on at once.
            for (; seconds > 0; seconds--)
            {
                getVerifyCodeButton.interactable = false;
                cooldownText.text = seconds + "s";
                yield return new WaitForSeconds(1f);
            }
            getVerifyCodeButton.interactable = true;
            cooldownText.text = string.Empty;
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
