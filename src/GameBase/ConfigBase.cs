/*
 * Holds the fixed service endpoints the client uses: single sign-on, account registration,
 * verification-code fetch, promotion commands, the registration agreement text, one
 * update-configuration file per platform, a guild page, a report path, a token endpoint and the
 * Android download page.
 */
namespace GameBase
{
    public class ConfigBase
    {
        public const string csSSOUrl = "http://api.gameportal.example/sso/json/invoke";
        public const string csAgreementUrl = "http://www.gameportal.example/guide/registration-agreement.txt";
        public const string csRegisterUrl = "http://api.gameportal.example/acc/json/invoke";
        public const string csFetchCodeUrl = "http://api.gameportal.example/vcode/fetch-yzm";
        public const string csCPAUrl = "http://cpa.gameportal.example/user/command";

        // 更新配置文件存放地址: Android
        public const string csUpdateConfigsUrlAndroid = "http://vol.updatehost.example/androidApk/UpdateConfigs.txt";
        // 更新配置文件存放地址: Windows PC
        public const string csUpdateConfigsUrlPC = "http://vol.updatehost.example/androidApk/pc_nornerioUpdateConfigs.txt";
        // 更新配置文件存放地址: Ios
        public const string csUpdateConfigsUrlIos = "http://vol.updatehost.example/androidApk/ios_nornerioUpdateConfigs.txt";
        // 更新配置文件存放地址: Mac
        public const string csUpdateConfigsUrlMac = "http://vol.updatehost.example/androidApk/mac_nornerioUpdateConfigs.txt";

        /// <summary>
        /// Composite format string with one {0} slot, filled by string.Format before use.
        /// </summary>
        public const string csTeamUrl = "http://guild.gameportal.example/guild.html?oncepassword={0}";
        /// <summary>
        /// Six positional slots, {0} through {5}, become consecutive path segments; all six must be
        /// supplied or string.Format throws.
        /// </summary>
        public const string csReportInfoUrl = "http://mobile.gameportal.example/{0}/{1}/{2}/{3}/{4}/{5}";
        public const string csRootTokenUrl = "https://auth.gameportal.example/token";
        public const string mainAppAndroidUrl = "https://dy.gameportal.example/downloads.html";
    }

}
