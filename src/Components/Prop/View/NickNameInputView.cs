/*
 * Shows a nickname entry panel and returns the result through a stored callback. Each shown update
 * clears the field and hides the tip. If the model lists sensitive words, it shows them at once as
 * a comma-joined tip. Typing hides the tip again. Confirm checks the text with
 * AliasNameRule.IsValid and, on success, passes it to the callback. On failure it calls
 * GAImportProp.InvalidNickNameInput and shows the format tip. Close hides the panel and passes
 * null.
 */
using System;
using Components.UI;
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Components.Prop.View
{
    public class NickNameInputView : ModelingViewInTime<NickNameInputView.Model>
    {
        [Serializable]
        public class Model
        {
            public bool isShow;
            public Action<string> acceptNickNameCallback;
            public string[] sensitiveWords;
        }

        [SerializeField] InputField nickNameInputField;
        [SerializeField] Text invalidInputTip;
        [SerializeField] UIAnimationInOutPlaylist invalidInputTipUIAnim;

        /// <summary>
        /// Despite its name, this holds model.acceptNickNameCallback. It is set only by a shown
        /// update, so OnClose and OnConfirm need one to have run first.
        /// </summary>
        Action<string> acceptPhoneNumberCallback;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (!model.isShow)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            acceptPhoneNumberCallback = model.acceptNickNameCallback;
            // The tip is reset to hidden before it may be shown again below, so a stale tip never
            // carries over.
            invalidInputTipUIAnim.PlayOut();
            // The field is cleared before the sensitive-word tip plays, so this text change cannot
            // hide that tip through the value-changed handler.
            nickNameInputField.text = string.Empty;
            nickNameInputField.onValueChanged.RemoveAllListeners();
            nickNameInputField.onValueChanged.AddListener(OnValueChanged);
            if (!model.sensitiveWords.IsNullOrEmpty())
            {
                // For example, words {"a","b"} give the text "a,b" after the tip prefix.
                string invalidNickNameStr = string.Join(",", model.sensitiveWords); 
                PlayInvalidInputTip("含有敏感词:" + invalidNickNameStr);
            }
        }

        void OnValueChanged(string text)
        {
            invalidInputTipUIAnim.PlayOut();
        }

        void PlayInvalidInputTip(string invalidTip)
        {
            invalidInputTip.text = invalidTip;
            invalidInputTipUIAnim.PlayIn();
        }

        /// <summary>
        /// Only the current field text is checked. A failure both reports and shows the tip, while
        /// success has no side effects.
        /// </summary>
        bool ValidateInput()
        {
            if (AliasNameRule.IsValid(nickNameInputField.text))
            {
                return true;
            }
            GAImportProp.InvalidNickNameInput();
            PlayInvalidInputTip("请输入2-5个中文/4-10个英文");
            return false;
        }

        public void OnClose()
        {
            gameObject.SetActive(false);
            acceptPhoneNumberCallback(null);
        }

        public void OnConfirm()
        {
            if (ValidateInput())
            {
                acceptPhoneNumberCallback(nickNameInputField.text);
            }
        }
    }
}
