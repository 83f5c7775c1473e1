/*
 * Static analytics helpers for the home screen and related features: each public method builds a
 * fixed event name or field list and hands it to one of the GAImportBase reporting calls
 * (NewDesignEvent, RecordDesignEvent, RecordDesignEventByCategory) or, for the entrance clicks,
 * straight to App.uniReport. Private helpers fix the leading field for each feature area, so
 * callers pick an event just by choosing the method. The methods keep no state and can be called
 * in any order; the string constants are the format templates and category names the events share.
 */
using Components;
using Nornerio.Bamboo.Prop.Data;
using System.Linq;

namespace Home
{
    public class GAImportHome : GAImportBase
    {
        /// <summary>
        /// These templates are filled with string.Format, and a bool argument prints as True or
        /// False, so ClickLogo(true) yields HomeClickLogo (minimized? &gt; True).
        /// </summary>
        const string csClickLogo = "HomeClickLogo (minimized? > {0})";
        const string csEnterQuickServer = "EnterQuickServer";
        const string csOpenMoreServers = "HomeOpenMoreServers";
        /// <summary>
        /// OpenActivity("a1", "g2") gives HomeOpenActivity: a1 in g2.
        /// </summary>
        const string csOpenActivity = "HomeOpenActivity: {0} in {1}";
        const string csGamesExpandedOnStartup = "HomeGamesExpanded (Startup): {0}";

        /// <summary>
        /// These four templates take the app version as their first argument, e.g. Dislike with
        /// reason r3 becomes Dislike:&lt;version&gt;:r3.
        /// </summary>
        const string csLike = "Like:{0}";
        const string csDislike = "Dislike:{0}:{1}";
        const string csShare = "Shared:{0}:{1}";
        const string csShareBegin = "ShareBegin:{0}:{1}";

        const string csTabCategory = "tab";
        /// <summary>
        /// Public, unlike the other category names, so it can be read outside this class.
        /// </summary>
        public const string csHomeCategory = "home";
        const string csShareCategory = "share";

        const string csGameRecordManage = "gameRecordManage";

        const string csFieldChoose = "fieldChoose";
        const string csGotoMainAppDownloadPage = "gotoMainAppDownloadPage:{0}:{1}";

        const string csHomeConsortia = "HomeConsortia";
        const string csHomePropRecommend = "HomePropRecommend";

        public static void ClickLogo(bool isMinimized)
        {
            // Passes 0 as the second argument, as each single-string NewDesignEvent call in this
            // class does.
            NewDesignEvent(string.Format(csClickLogo, isMinimized), 0);
        }

        public static void OpenActivity(string activityId, string gameSign)
        {
            NewDesignEvent(string.Format(csOpenActivity, activityId, gameSign), 0);
        }

        public static void GamesExpandedOnStartup(int gamesCount)
        {
            NewDesignEvent(string.Format(csGamesExpandedOnStartup, gamesCount), 0);
        }

        public static void Like()
        {
            // The two-string overload takes the leading string "3DHJD" first, the same one used by
            // the share, download-page and NORNERIO2D events further down.
            NewDesignEvent("3DHJD", string.Format(csLike, GetVersion()), 0);
        }

        public static void Dislike(string reasonId)
        {
            NewDesignEvent("3DHJD", string.Format(csDislike, GetVersion(), reasonId), 0);
        }

        public static void ShareBegin(string targetId)
        {
            // ShareBegin and Share differ only in template, so the start and the completion of a
            // share to the same target can be told apart.
            NewDesignEvent("3DHJD", string.Format(csShareBegin, GetVersion(), targetId), 0);
        }

        public static void Share(string targetId)
        {
            NewDesignEvent("3DHJD", string.Format(csShare, GetVersion(), targetId), 0);
        }

        static string GetVersion()
        {
            // Read on each call, so every event carries Configs.AppVersion as it is at that
            // moment.
            return Configs.AppVersion;
        }

        static void RecordTabDesignEvent(string subCategory, string outcome = null)
        {
            // Every top-bar event goes under category tab; outcome stays null when the calling
            // method passes none.
            RecordDesignEvent(csTabCategory, subCategory, outcome);
        }

        public static void TopbarUser()
        {
            RecordTabDesignEvent("head");
        }

        public static void TopbarRechargeWuXing()
        {
            RecordTabDesignEvent("wx");
        }

        public static void TopbarRechargeGem()
        {
            RecordTabDesignEvent("gem");
        }

        public static void TopbarTeam()
        {
            RecordTabDesignEvent("party");
        }

        public static void TopbarLike()
        {
            // Records the share category name as a sub-category under tab, giving fields tab and
            // share.
            RecordTabDesignEvent(csShareCategory);
        }

        public static void TopbarSoundToggle(bool isOn)
        {
            // Toggle events carry the new state as on or off.
            RecordTabDesignEvent("sound", isOn ? "on" : "off");
        }

        public static void TopbarMusicToggle(bool isOn)
        {
            RecordTabDesignEvent("music", isOn ? "on" : "off");
        }

        public static void TopbarVibrationToggle(bool isOn)
        {
            RecordTabDesignEvent("vibration", isOn ? "on" : "off");
        }

        public static void TopbarExit()
        {
            RecordTabDesignEvent("exit");
        }

        public static void TopbarExitComfirm(bool haveTask, bool didExit)
        {
            // Maps the two flags onto sub-category and outcome; haveTask true with didExit false
            // records exitWithTask with outcome no.
            var cate = haveTask ? "exitWithTask" : "exitWithoutTask";
            var outcome = didExit ? "yes" : "no";
            RecordTabDesignEvent(cate, outcome);
        }

        public static void TopbarReturn()
        {
            RecordTabDesignEvent("return");
        }
        public static void TopbarContactCustomerService()
        {
            RecordTabDesignEvent("contactCustomerService");
        }
        public static void TopbarGameRecord()
        {
            RecordTabDesignEvent("gameRecord");
        }
        public static void GotoSREQWFromGuide()
        {
            RecordTabDesignEvent("gotoSREQWFromGuide");
        }
        public static void Goto3DSITUANFromGuide()
        {
            RecordTabDesignEvent("Goto3DSITUANFromGuide");
        }
        public static void GotoStoredPropStore()
        {
            RecordTabDesignEvent("GotoStoredPropStoreGuide");
        }
        /// <summary>
        /// Unlike the tab helper, the home helper forwards any number of fields after the home
        /// category.
        /// </summary>
        static void RecordHomeDesignEvent(params string[] fields)
        {
            RecordDesignEventByCategory(csHomeCategory, fields);
        }

        public static void HomeDress()
        {
            RecordHomeDesignEvent("shopping");
        }

        public static void HomeLottery()
        {
            RecordHomeDesignEvent("turntable");
        }

        public static void HomeStore()
        {
            RecordHomeDesignEvent("voucher");
        }

        public static void HomeGamePropsStore()
        {
            RecordHomeDesignEvent("gamePropsStore");
        }

        public static void HomeGamePropsPackage()
        {
            RecordHomeDesignEvent("gamePropsPackage");
        }

        public static void HomeMail()
        {
            RecordHomeDesignEvent("notice");
        }

        public static void ClickEntranceServer(bool inHome, ServerGameType game, long bet)
        {
            var y = inHome ? csHomeCategory : "Room";
            // Bypasses the design-event helpers and sends the field array straight to
            // App.uniReport with 0f: the first field is home or Room, then the event name, the
            // game enum name and the bet as decimal text, so a bet of 500 becomes "500".
            App.uniReport.Report(new[] { y, "ClickEntranceServer", game.ToString(), bet.ToString() }, 0f);
        }

        public static void ClickEntranceGame(bool inHome, ServerGameType game)
        {
            var y = inHome ? csHomeCategory : "Room";
            App.uniReport.Report(new[] { y, "ClickEntranceGame", game.ToString() }, 0f);
        }

        public static void HomeCompetitionResult()
        {
            RecordHomeDesignEvent("result");
        }

        public static void HomeExchangeMoney()
        {
            RecordHomeDesignEvent("goldExchangeMoney");
        }

        static void RecordShareDesignEvent(string subCategory, string outcome = null)
        {
            RecordDesignEvent(csShareCategory, subCategory, outcome);
        }

        public static void ShareWithWechatFriend()
        {
            RecordShareDesignEvent("wechatFriend");
        }

        public static void ShareInWechatMoments()
        {
            RecordShareDesignEvent("wechatMoments");
        }

        public static void ShareNoTipToday(bool isTipDisabled)
        {
            // The outcome reads against the flag's name: a disabled tip records off, an enabled
            // one records on.
            RecordShareDesignEvent("notice", isTipDisabled ? "off" : "on");
        }

        public static void ShareClose()
        {
            RecordShareDesignEvent("exit");
        }

        public static void GotoMainAppDownloadPage(string isGoto)
        {
            // isGoto is recorded as given, after the version.
            NewDesignEvent("3DHJD", string.Format(csGotoMainAppDownloadPage, GetVersion(), isGoto), 0);
        }

        public static void DownloadNORNERIO2D(bool yes)
        {
            // bool.ToString gives True or False here, not the on/off or yes/no words used by the
            // other events.
            RecordDesignEvent("3DHJD", "DownloadNORNERIO2D", yes.ToString());
        }

        public static void GotoNORNERIO2D(bool yes)
        {
            RecordDesignEvent("3DHJD", "GotoNORNERIO2D", yes.ToString());
        }

        public static void InstallNORNERIO2D(string step)
        {
            RecordDesignEvent("3DHJD", "InstallNORNERIO2D", step);
        }

        static void GameRecordManage(params string[] subCategory)
        {
            // Prepends gameRecordManage to the given fields, so GameRecord_ShareGameinFriend
            // records gameRecordManage, Share, Game-inFriend while GameRecord_Share records only
            // the first two.
            RecordDesignEvent(new[] { csGameRecordManage }.Concat(subCategory).ToArray());
        }
        public static void GameRecord_ClickCollectBtn()
        {
            GameRecordManage("ClickCollectBtn");
        }

        public static void GameRecord_ClickClearNotCollectBtn()
        {
            GameRecordManage("ClickClearNotCollectBtn");
        }
        public static void GameRecord_ConfirmClearNotCollect()
        {
            GameRecordManage("ConfirmClearNotCollect");
        }
        public static void GameRecord_Praise()
        {
            GameRecordManage("Praise");
        }
        public static void GameRecord_Share()
        {
            GameRecordManage("Share");
        }
        public static void GameRecord_ShareGameinFriend()
        {
            GameRecordManage("Share", "Game-inFriend");
        }
        public static void GameRecord_Play()
        {
            GameRecordManage("Play");
        }
        public static void GameRecord_ClickDeleteCollectBtn()
        {
            GameRecordManage("ClickDeleteCollectBtn");
        }

        public static void GameRecord_ConfirmDeleteCollect()
        {
            GameRecordManage("ConfirmDeleteCollect");
        }
        public static void GameRecord_ClickSearch()
        {
            GameRecordManage("ClickSearch");
        }
        public static void GameRecord_SearchThenPlay()
        {
            GameRecordManage("SearchThenPlay");
        }
        public static void GameRecord_ContactCustomerService()
        {
            GameRecordManage("ContactCustomerService");
        }

        static void HomeConsortiaGA(string subCategory)
        {
            // Each consortia event is two fields, HomeConsortia and the action name from its
            // wrapper, so Consortia_Entrance records HomeConsortia, Entrance.
            RecordDesignEvent(csHomeConsortia, subCategory);
        }

        public static void Consortia_Entrance()
        {
            HomeConsortiaGA("Entrance");
        }

        public static void Consortia_Create()
        {
            HomeConsortiaGA("Create");
        }
        public static void Consortia_ConfirmCreate()
        {
            HomeConsortiaGA("ConfirmCreate");
        }

        public static void Consortia_CloseCreate()
        {
            HomeConsortiaGA("CloseCreate");
        }

        public static void Consortia_Search()
        {
            HomeConsortiaGA("Search");
        }
        public static void Consortia_Apply()
        {
            HomeConsortiaGA("Apply");
        }
        public static void Consortia_ConfirmApply()
        {
            HomeConsortiaGA("ConfirmApply");
        }
        public static void Consortia_NoneHelp()
        {
            HomeConsortiaGA("NoneHelp");
        }

        public static void Consortia_ReviewApply()
        {
            HomeConsortiaGA("ReviewApply");
        }
        public static void Consortia_AgreeApply()
        {
            HomeConsortiaGA("AgreeApply");
        }
        public static void Consortia_RefuseApply()
        {
            HomeConsortiaGA("RefuseApply");
        }
        public static void Consortia_OpenLog()
        {
            HomeConsortiaGA("OpenLog");
        }
        public static void Consortia_MembersList()
        {
            HomeConsortiaGA("MembersList");
        }
        public static void Consortia_Quit()
        {
            HomeConsortiaGA("Quit");
        }
        public static void Consortia_ConfirmQuit()
        {
            HomeConsortiaGA("ConfirmQuit");
        }
        public static void Consortia_ModifyInNotice()
        {
            HomeConsortiaGA("ModifyInNotice");
        }
        public static void Consortia_ConfirmModifyInNotice()
        {
            HomeConsortiaGA("ConfirmModifyInNotice");
        }
        public static void Consortia_ModifyOutNotice()
        {
            HomeConsortiaGA("ModifyOutNotice");
        }
        public static void Consortia_ConfirmModifyOutNotice()
        {
            HomeConsortiaGA("ConfirmModifyOutNotice");
        }
        public static void Consortia_Help()
        {
            HomeConsortiaGA("Help");
        }
        public static void Consortia_Kick()
        {
            HomeConsortiaGA("Kick");
        }

        public static void Consortia_ConfirmKick()
        {
            HomeConsortiaGA("ConfirmKick");
        }

        static void PropRecommendGA(string subCategory)
        {
            // Same two-field shape as the consortia events, under HomePropRecommend.
            RecordDesignEvent(csHomePropRecommend, subCategory);
        }

        public static void PropRecommend_GotPropsDataSuccess()
        {
            PropRecommendGA("GotPropsDataSuccess");
        }

        public static void PropRecommend_GotPropsDataFail()
        {
            PropRecommendGA("GotPropsDataFail");
        }
        public static void PropRecommend_Close()
        {
            PropRecommendGA("Close");
        }
        public static void PropRecommend_GotoPropStore()
        {
            PropRecommendGA("GotoPropStore");
        }
        public static void PropRecommend_NoMoreTips()
        {
            PropRecommendGA("NoMoreTips");
        }
    }
}
