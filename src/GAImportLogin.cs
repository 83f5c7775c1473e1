/*
 * Static helpers that report login, registration and PC-login analytics as design events through
 * methods inherited from GAImportBase, and set a GameAnalytics custom dimension for the login
 * type. Login actions use the category "login" with a sub-category. Registration events use the
 * page enum name as their category. Third-party registration events are prefixed with
 * "Register3rd". WeChat steps go out as single formatted strings through NewDesignEvent.
 */
using System.Linq;
using GameBase;

public class GAImportLogin : GAImportBase
{
    public enum LoginType
    {
        NotLogin,
        NormalLogin,
    }

    public static void SetLoginTypeDimension(LoginType type)
    {
        // Custom dimension 01 receives the enum name, e.g. "NormalLogin".
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(type.ToString());
    }

    private const string csWechatLoginOpen = "WechatLoginOpen";

    /// <summary>
    /// Each {0} is filled with the integer view or type code passed to the matching method below.
    /// </summary>
    private const string csWechatLoginSwitchView = "WechatLoginSwitchView: {0}";
    private const string csWechatLoginCancle = "WechatLoginCancle: {0}";
    private const string csWechatLoginSubmit = "WechatLoginSubmit: {0}";
    private const string csWechatLoginSuccess = "WechatLoginSuccess";

    #region RECORD EVENT
    private const string csLoginCategory = "login";
    private const string csRegisterCategory = "registration";
    private const string csIdentificationCategory = "identification";

    /// <summary>
    /// The category is always "login"; outcome is passed through only when a caller supplies it.
    /// </summary>
    private static void RecordLoginDesignEvent(string subCategory, string outcome = null)
    {
        RecordDesignEvent(csLoginCategory, subCategory, outcome);
    }

    public static void NormalLogin()
    {
        // Passes the category name as the sub-category too, so both parts read "login".
        RecordLoginDesignEvent(csLoginCategory);
    }

    public static void CloseLogin()
    {
        RecordLoginDesignEvent("exit");
    }

    public static void Register()
    {
        RecordLoginDesignEvent("register");
    }

    public static void OpenWechatLogin()
    {
        RecordLoginDesignEvent("wechat");
    }

    public static void RecentAccountLogin()
    {
        RecordLoginDesignEvent("recentLogin");
    }

    public static void RecentAccountDelete()
    {
        RecordLoginDesignEvent("recentDelete");
    }

    public static void WechatLoginSwitchView(int view)
    {
        NewDesignEvent(string.Format(csWechatLoginSwitchView, view));
    }

    public static void CancleWechatLogin(int type)
    {
        NewDesignEvent(string.Format(csWechatLoginCancle, type));
    }

    public static void SubmitWechatLogin(int type)
    {
        NewDesignEvent(string.Format(csWechatLoginSubmit, type));
    }

    public static void WechatLoginSuccess()
    {
        NewDesignEvent(csWechatLoginSuccess);
    }

    public static void AutoRegWechatUser(int type)
    {
        // Unlike the constants above, this format and the next have no space after the colon.
        NewDesignEvent(string.Format("WechatAutoReg:{0}", type));
    }

    public static void WechatConfirm(string stauts)
    {
        NewDesignEvent(string.Format("WechatConfirm:{0}", stauts));
    }

    /// <summary>
    /// Member names are lowercase because each one's ToString() becomes the analytics category, so
    /// renaming a member renames its event category.
    /// </summary>
    public enum RegisterPage
    {
        registration,
        identification,
        registerSucc,
    }

    private static void RecordRegisterDesignEvent(RegisterPage page, string subCategory, string outcome = null)
    {
        var category = page.ToString();
        RecordDesignEvent(category, subCategory, outcome);
    }

    public static void RegisterPrev(RegisterPage page)
    {
        RecordRegisterDesignEvent(page, "return");
    }

    public static void RegisterNext(RegisterPage page)
    {
        RecordRegisterDesignEvent(page, "next");
    }

    public static void CloseRegister(RegisterPage page)
    {
        RecordRegisterDesignEvent(page, "exit");
    }

    public static void LoginOnRegSucc()
    {
        // Reuses "login" as the sub-category, giving registerSucc with login.
        RecordRegisterDesignEvent(RegisterPage.registerSucc, csLoginCategory);
    }

    private const string RegisterByThird = "Register3rd";
    private static void RecordRegisterByThirdEvent(params string[] events)
    {
        // Prepends "Register3rd" so every third-party event shares the same first part, e.g.
        // Register3rd then wechat_auth_begin.
        RecordDesignEvent(new[] {RegisterByThird}.Concat(events).ToArray());
    }

    public static void RegisterWechatAuthClick()
    {
        RecordRegisterByThirdEvent("wechat_auth_begin");
    }

    public static void RegisterWechatAuthResult()
    {
        RecordRegisterByThirdEvent("wechat_auth_result");
    }

    private const string PC_LOGIN_CATEGORY     =  "PCLogin";

    public static void PCRememberPasswordTick(bool isTicked) {
        // bool.ToString() makes the outcome "True" or "False".
        RecordDesignEvent(PC_LOGIN_CATEGORY,
                          "RememberPasswordTick",
                          isTicked.ToString());
    }
    
    public static void PCLoginInfo(
        UserLoginInfoSet.UserLoginInfo.SaveStage saveStage,
        bool                                     isRememberPassword) {
        // Sends four parts: the category, "LoginInfo", the save stage enum name, and "True" or
        // "False".
        RecordDesignEvent(PC_LOGIN_CATEGORY,
                          "LoginInfo",
                          saveStage                    .ToString(),
                          isRememberPassword.ToString());
    } 
    
    public static void PCAutoLogin(bool isAutoLogin) {
        RecordDesignEvent(PC_LOGIN_CATEGORY,
                          "AutoLogin",
                          isAutoLogin.ToString());
    }
    #endregion
}
