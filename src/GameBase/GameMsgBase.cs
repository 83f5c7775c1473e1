/*
 * Static Chinese texts shown to the user for login, connection errors, registration checks and
 * hints, map difficulty and requirement labels, avatar saving and per-player cost, plus a money
 * formatter. Strings containing {0} or {1} are composite formats meant for string.Format.
 */
using Components;

namespace GameBase
{
    public class GameMsgBase
    {
        public static readonly string csLogin                           = "正在登录中，请稍候...";
        public static readonly string csUnregisterErr                   = "登录失败，您的输入的帐号还未注册。";
        public static readonly string csMustResetPassword               = "登录失败，您必须重置当前密码。";
        public static readonly string csTimeOut                         = "连接超时，请重试。";
        /// <summary>
        /// Takes two slots, in order: the old room and the new room.
        /// </summary>
        public static readonly string csChangeRoomDesc                  = "轮回旋转,您的对手更换！您从原来的{0}房间转换到了现在的{1}房间。";
        public static readonly string csUnknownError                    = "未知的错误。";
        public static readonly string csSSOLoginError                 = "用户验证错误，请检查您的网络信号是否正常。";
        public static readonly string csOSImportLaunchFail              = "启动程序异常，请检查程序是否已正确安装。";
        public static readonly string csRegEmptyUser                    = "用户名不能为空。";
        public static readonly string csRegEmptyPassword                = "密码不能为空。";
        public static readonly string csRegRefreshCodeError             = "无法获取验证码。";
        public static readonly string csRegInvalidPassword              = "密码必须为6-12位英文字母+数字组合。";
        public static readonly string csRegNotMatchPasswords            = "输入的密码和确认密码不一致。";
        public static readonly string csRegInvalidCode                  = "验证码不正确。";
        public static readonly string csRegEmptyRealName                = "真实姓名不能为空。";
        public static readonly string csRegEmptyIdentifer               = "身份证不能为空。";
        public static readonly string csRegHintUserName                 = "少于5个汉字/10个英文";
        public static readonly string csRegHintPassword                 = "6-12位英文字母+数字组合";
        public static readonly string csRegHintConfirmPassword          = "再次输入上列自定义密码";
        public static readonly string csRegHintRealName                 = "少于5个汉字";
        public static readonly string csRegHintIdentifer                = "18周岁以下无法注册成功";
        public static readonly string csRegHintAgreement                = "请接受服务条款。";
        /// <summary>
        /// The {0} slot is the user name, wrapped in a color tag that rich-text UI renders; \n
        /// breaks the lines.
        /// </summary>
        public static readonly string csRegSuccHint                     = "<color=#fbee19>{0}</color>, 恭喜您已成功注册黄金岛帐号！\n您现在可以体验黄金岛游戏，开始高手成长的第一战。\n加油！";
        public static readonly string csMapMultiple                     = "难度：{0}";
        public static readonly string csMapLimit                        = "悟性要求：{0}";
        public static readonly string csCreateAvatar          = "正在保存您的形象信息，请稍候...";
        public static readonly string csTax                             = "每人消耗：{0}";

        /// <summary>
        /// Amounts below 10000 print as plain numbers. Exact multiples print as whole units of 万
        /// (ten thousand). Everything else shows two decimals. Examples: 9999 gives "9999", 20000
        /// gives "2万", 12345 gives "1.23万". Negative amounts are below 10000, so they print
        /// plainly.
        /// </summary>
        public static string FormatMoney(long money)
        {
            int i = 10000;
            string strUnit = "万";
            if (money < i)
            {
                return (money).ToString();
            }
            
            if (money % i == 0)
            {
                return ( money / i ) + strUnit;
            }
            
            double s = (double)money / (double)i;
            // The "0.00" format rounds, so 15678 becomes 1.5678 and prints as "1.57万".
            return s.ToString("0.00") + strUnit;
        }

    }
}
