/*
 * Collects a phone number for a named user and hands it to a callback. Every update shows the
 * panel, since the Model has no visibility flag. It pre-fills the number last confirmed for that
 * user from PlayerArchiveHelper under one fixed key. Confirm validates the input: on success it
 * hides the tip and panel, saves the number for that user and passes it to the callback, and on
 * failure it shows the tip. Close hides the panel and passes null.
 */
using System;
using Common;
using Components.UI;
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Prop.View
{
    public class PhoneChargeView : ModelingViewInTime<PhoneChargeView.Model>
    {
        [Serializable]
        public class Model
        {
            public string userName;
            public Action<string> acceptPhoneNumberCallback;
        }

        [SerializeField] InputField phoneNumberInputField;
        [SerializeField] Text invalidInputTip;
        [SerializeField] UIAnimationInOutPlaylist invalidInputTipUIAnim;

        /// <summary>
        /// Kept from the model so the number is saved under the same user it was pre-filled for.
        /// </summary>
        string userName;
        Action<string> acceptPhoneNumberCallback;

        /// <summary>
        /// One key for all users; the user name passed next to it separates the stored values.
        /// </summary>
        const string phoneNumberStoreKey = "Components.Prop.PhoneChargeView.phoneNumber";

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            gameObject.SetActive(true);
            userName = model.userName;
            acceptPhoneNumberCallback = model.acceptPhoneNumberCallback;
            phoneNumberInputField.text = GetLastestInputPhoneNumber(userName);
            invalidInputTipUIAnim.PlayOut();
            phoneNumberInputField.onValueChanged.RemoveAllListeners();
            phoneNumberInputField.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(string text)
        {
            invalidInputTipUIAnim.PlayOut();
        }

        /// <summary>
        /// Only sets the tip text; OnConfirm decides whether to show it. The check is on length
        /// alone: any 11-character string passes, while 10 or 12 characters fail.
        /// </summary>
        bool ValidateInput()
        {
            // Empty input is tested first so it gets its own message instead of the length message
            // (length 0 ≠ 11).
            if (phoneNumberInputField.text.Equals(string.Empty))
            {
                invalidInputTip.text = "手机号码不能为空！";
                return false;
            }
            if (phoneNumberInputField.text.Length != 11)
            {
                invalidInputTip.text = "手机号码必须为11位！";
                return false;
            }
            return true;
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
                invalidInputTipUIAnim.PlayOut();
                gameObject.SetActive(false);
                // Saved before the callback runs, so the next update for this user pre-fills this
                // number.
                SetLastestInputPhoneNumber(userName, phoneNumberInputField.text);
                acceptPhoneNumberCallback(phoneNumberInputField.text);
            }
            else
            {
                invalidInputTipUIAnim.PlayIn();
            }
        }

        /// <summary>
        /// If reading the archive throws, the error is logged and the empty default is returned, so
        /// the field just starts blank.
        /// </summary>
        string GetLastestInputPhoneNumber(string user)
        {
            string phoneNumber = string.Empty;
            try
            {
                phoneNumber = PlayerArchiveHelper.instance().GetGlobalValue(user, phoneNumberStoreKey, string.Empty);
            }
            catch (Exception ex)
            {
                DebugWrapper.LogErrorFormat("#PhoneChargeView#GetLastestInputPhoneNumber Error! exp:{0}", ex);
            }
            return phoneNumber;
        }

        void SetLastestInputPhoneNumber(string user, string phoneNumber)
        {
            // A failed save is only logged; the callback below still receives the number.
            try
            {
                PlayerArchiveHelper.instance().SetGlobalValue(user, phoneNumberStoreKey, phoneNumber, false);
            }
            catch (Exception ex)
            {
                DebugWrapper.LogErrorFormat("#PhoneChargeView#SetLastestInputPhoneNumber Error! exp:{0}", ex);
            }
        }
    }
}
