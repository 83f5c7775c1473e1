using Components.ResetPassword;
namespace Components.ResetPassword
{
    /// <summary>
    /// Design events for password reset; every event sits under the ResetPassword category followed
    /// by method, step and outcome parts.
    /// </summary>
    public class GAImportResetPassword : GAImportBase
    {
        // EventProperties["Category"] 是 ResetPassword
        private const string RESET_PASSWORD_CATEGORY = "ResetPassword";

        private static string ByWechat = "ByWechat";
        private static string ResetByPhone = "ResetByPhone";
        private static string ResetByMail = "ResetByMail";

        /// <summary> 通过重置密码按钮点开重置密码界面 </summary>
        public static void StartResetPassword()
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, "StartResetPassword");
        }

        /// <summary> 通过微信方式点基础重置密码按钮 </summary>
        public static void WechatStart()
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ByWechat, "Start");
        }

        /// <summary> 微信方式重置密码成功或失败 </summary>
        public static void WechatResult(bool isSucc)
        {
            // Outcome is recorded as bool.ToString(), so the event part is "True" or "False".
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ByWechat, isSucc.ToString());
        }

        public enum PhoneStep
        {
            /// <summary> 输入用户名/手机号 </summary>
            InputUserName,
            /// <summary> 输入验证码 </summary>
            InputPhoneVerificationCode,
            /// <summary> 输入新密码 </summary>
            InputNewPassword,
        }
        /// <summary> 在 “手机号重置密码” 界面，切换到 “通过邮箱重置密码” 界面 </summary>
        public static void SwitchToResetByEmail(PhoneStep step)
        {
            // The phone-flow events carry the step enum name, so renaming an enum member changes
            // the recorded event id.
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByPhone, step.ToString(), "SwitchToResetByEmail");
        }
        /// <summary> 在 “手机号重置密码” 界面，关闭界面 </summary>
        public static void CloseResetByPhone(PhoneStep step)
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByPhone, step.ToString(), "CloseResetByPhone");
        }
        /// <summary> 在 “手机号重置密码” 界面，返回上一个界面 </summary>
        public static void GoBackFromResetByPhone(PhoneStep step)
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByPhone, step.ToString(), "GoBack");
        }
        /// <summary> 在 “手机号重置密码” 界面，点击下一步操作的进度 </summary>
        public static void ResetByPhoneNextStepResult(PhoneStep step, bool isSucc)
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByPhone, step.ToString(), "Next", isSucc.ToString());
        }


        /// <summary> 在 “通过邮箱重置密码” 界面，切换到 “手机号重置密码” 界面 </summary>
        public static void SwitchToResetByPhone()
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByMail, "SwitchToResetByPhone");
        }

        /// <summary> 在 “通过邮箱重置密码” 界面，关闭界面 </summary>
        public static void CloseResetByEmail()
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByMail, "CloseResetByEmail");
        }

        /// <summary> 在 “通过邮箱重置密码” 界面，点击“返回”按钮 </summary>
        public static void GoBackFromResetByEmail()
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByMail, "GoBack");
        }

        /// <summary> 在 “通过邮箱重置密码” 界面，点击下一步操作的进度 </summary>
        public static void ResetByEmailNextStepResult(bool isSucc)
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY, ResetByMail, "Next", isSucc.ToString());
        }

        
        /// <summary> 在 “通过邮箱重置密码” 界面，点击“刷新验证码”刷新图形验证码的结果 </summary>
        /// <param name="refreshSucc">true 刷新成功；false 刷新失败；</param>
        public static void RefreshImageVerifyCode(bool refreshSucc)
        {
            // Recorded directly under the category without a ResetByMail or ResetByPhone part.
            RecordDesignEvent(RESET_PASSWORD_CATEGORY,"RefreshImageVerificationCode", refreshSucc.ToString());
        }
        public static void RefreshPhoneVerifyCode(bool refreshSucc)
        {
            RecordDesignEvent(RESET_PASSWORD_CATEGORY,"RefreshPhoneVerificationCode", refreshSucc.ToString());
        }
    }
}
