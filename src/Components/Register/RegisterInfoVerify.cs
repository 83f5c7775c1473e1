/*
 * Runs the field checks of the register form. Each check reports a DoStatus and a hint string
 * through its callback. Name, identifier and real-name checks share VerifyNotEmpty, and the
 * password check uses the static IsPasswordValid. These checks call back before they return.
 * VerifyCode calls back later, from the check-code observable, and on success it writes the
 * returned key into the caller's TCodeData.
 */
using System;
using System.Linq;
using UnityEngine.Events;
using Components.ResetPassword;
using GameBase;
using UniRx;

namespace Components.Register
{
    /// <summary>
    /// The checks behind the register items. Each answers through its action: Done, or Fail with
    /// the hint to show.
    /// </summary>
    public class RegisterInfoVerify
    {
        static RegisterInfoVerify s_Instance;

        public static RegisterInfoVerify Instance
        {
            get
            {
                // The single instance is created on first access.
                if (s_Instance == null)
                {
                    s_Instance = new RegisterInfoVerify();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// 6-12 characters, letters and digits only, with at least one of each.
        /// </summary>
        public static bool IsPasswordValid(string password, out string hintText)
        {
            // On success the hint stays "", which the callbacks pass as the empty hint.
            hintText = "";
            if (string.IsNullOrEmpty(password))
            {
                hintText = GameMsgBase.csRegEmptyPassword;
                return false;
            }
            // The explicit ranges allow only ASCII letters and digits. For example, "abc123"
            // passes; "abcdef" fails for lacking a digit, and "abc12" fails for being five
            // characters long.
            bool valid = password.Length >= 6 && password.Length <= 12
                && password.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                && password.Any(char.IsDigit) && password.Any(char.IsLetter);
            if (!valid)
            {
                hintText = GameMsgBase.csRegInvalidPassword;
            }
            return valid;
        }

        public void VerifyUserName(string text, UnityAction<DoStatus, string> action)
        {
            VerifyNotEmpty(text, GameMsgBase.csRegEmptyUser, action);
        }

        public void VerifyPassword(string text, UnityAction<DoStatus, string> action)
        {
            string hintText;
            bool valid = IsPasswordValid(text, out hintText);
            action(valid ? DoStatus.Done : DoStatus.Fail, hintText);
        }

        public void VerifyIdentifer(string text, UnityAction<DoStatus, string> action)
        {
            VerifyNotEmpty(text, GameMsgBase.csRegEmptyIdentifer, action);
        }

        public void VerifyRealName(string text, UnityAction<DoStatus, string> action)
        {
            VerifyNotEmpty(text, GameMsgBase.csRegEmptyRealName, action);
        }

        /// <summary>
        /// The typed code goes to the check-code service; a valid code's key becomes the token the
        /// register sends.
        /// </summary>
        public void VerifyCode(TCodeData data, UnityAction<DoStatus, string> action)
        {
            // An empty code fails at once, without sending a request.
            if (string.IsNullOrEmpty(data.code))
            {
                action(DoStatus.Fail, GameMsgBase.csRegInvalidCode);
                return;
            }
            ResetPasswordComm.CheckVerifyCode(data.code).Subscribe(result =>
            {
                if (result.valid)
                {
                    // Writes the token into the caller's data object, so the same TCodeData
                    // instance must be the one the register request later reads.
                    data.token = result.key;
                }
                // A request error from the service gets the same invalid-code hint as a wrong
                // code.
                action(result.valid.ToDoneOrFail(), result.valid ? "" : GameMsgBase.csRegInvalidCode);
            }, ex => action(DoStatus.Fail, GameMsgBase.csRegInvalidCode));
        }

        static void VerifyNotEmpty(string text, string emptyHint, UnityAction<DoStatus, string> action)
        {
            // Only null and "" fail; a string of spaces passes.
            bool valid = !string.IsNullOrEmpty(text);
            action(valid.ToDoneOrFail(), valid ? "" : emptyHint);
        }
    }
}
