/*
 * Static analytics helpers for the prop store, prop package, quick-use, shortcut bar, reward
 * preview, red packet and nickname screens. Each public method turns one user action or result
 * into a fixed category plus ordered string parts and passes them to RecordDesignEvent from
 * GAImportBase. A few methods also record currency flows through GAResourceEvent. The class holds
 * no mutable state and reads the current game sign and joined server from AppController at each
 * call. The only required call order is BeginPropStoreApi followed by EndPropstoreApi on the
 * record it returned.
 */
using System.Diagnostics;
using Common;
using GameAnalyticsSDK;
using Nornerio.Bamboo.Prop.Data;
using Components.Pay;

namespace Components.Prop
{
    public class GAImportProp : GAImportBase
    {
        #region game data

        /// <summary>
        /// Read anew on every access, so events carry whichever game is current when they fire.
        /// </summary>
        private static string game { get { return AppController.GameSign; } }
        /// <summary>
        /// Falls back to "default" when no server has been joined, so host-table events still get a
        /// non-null part.
        /// </summary>
        private static string safeBetname { get { GameBase.TGameServerBase server = AppController.Instance.JoinServerInfo; return server == null ? "default" : server.safeId; } }

        #endregion
        /// <summary>
        /// Top-level category for most store and package events; the two constants below are then
        /// passed as a second part to split store events from package events.
        /// </summary>
        const string GAME_PROPS_STORE_CATEGORY = "gamePropsStore";
        const string PROP_STORE_CATEGORY = "propStore";
        const string PROP_PACKAGE_CATEGORY = "propPackage";

        /// <summary>
        /// Timing category that receives the elapsed milliseconds from EndPropstoreApi.
        /// </summary>
        const string PROPS_API_DURATION_CATEGORY = "ApiConsumeTime:GamePropsStoreAPI:duration";

        /// <summary>
        /// Start/stop marker category shared by BeginPropStoreApi and EndPropstoreApi.
        /// </summary>
        const string PROPS_API_PROGRESS_CATEGORY = "ApiConsumeTime:GamePropsStoreAPI:progress";
        public static void Exit()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "Exit");
        }

        public static void ReturnBtnToHome()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "ReturnBtnToHome");
        }

        public static void RechargeWuxing()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "RechargeWuxing");
        }

        public static void RechargeGem()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "RechargeGem");
        }

        public static void GuideRechargeGem(bool hasGemProp, bool followGuide)
        {
            string showGemProp = hasGemProp ? "HasGemProp" : "NoGemProp";
            // Both flags go in as text: for example hasGemProp false and followGuide true give the
            // parts "NoGemProp" and "True", since bool.ToString capitalises.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "GuideRechargeGem", showGemProp, followGuide.ToString());
        }

        public static void PropStoreToPackage()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "PropStoreToPackage");
        }

        public static void PropPackageToStore()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "PropPackageToStore");
        }

        public static void Get(string propId, long amount, ResourceCurrency resourceCurrency = ResourceCurrency.wx)
        {
            // Records an inflow of amount under the "prop-reward" reason, using propId as the
            // item; the currency defaults to wx when the caller gives none.
            GAResourceEvent(GAResourceFlowType.Source, "prop-reward", propId, amount, resourceCurrency);
        }

        public static void ChangeType(int typeLevel, string typeName)
        {
            // The level goes in as its decimal text and the name goes through GetId, so an empty
            // name is recorded as "Null".
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "ChangeType", typeLevel.ToString(), GetId(typeName));
        }

        public static void DragToChangeType(bool toLeft)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "DragToChangeType", toLeft ? "left" : "right");
        }

        public static void CancelWaiting(string waitingEvent)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "CancelWaiting", waitingEvent);
        }

        public static void GetStoreInfo(bool success)
        {
            // PROP_STORE_CATEGORY goes in as an extra part rather than as the category, so every
            // store event shares the GAME_PROPS_STORE_CATEGORY root.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "GetStoreInfo", success.ToString());
        }

        public static void SelectPropSeed(string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "SelectPropSeed", seedId);
        }

        public static void BuyPropSeedStart(string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "BuyPropSeedStart", seedId);
        }

        public static void BuyPropSeedSucc(string seedId, long price, SeedPriceType seedPriceType)
        {
            // The success design event is recorded before the currency switch, so it is sent even
            // for a price type that has no currency mapping.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "Buy", true.ToString(), seedId);
            ResourceCurrency currency;
            // Only wuxing (mapped to wx) and crystal (mapped to gem) produce a resource sink; any
            // other price type returns here without one.
            switch (seedPriceType)
            {
                case SeedPriceType.wuxing:
                    currency = ResourceCurrency.wx;
                    break;
                case SeedPriceType.crystal:
                    currency = ResourceCurrency.gem;
                    break;
                default:
                    return;
            }
            // Records an outflow of price in the mapped currency under the "buy-prop" reason, with
            // the seed id as the item.
            GAResourceEvent(GAResourceFlowType.Sink, "buy-prop", seedId, price, currency);
        }

        public static void BuyPropSeedFail(string seedId, string failReason)
        {
            // Uses the same "Buy" action as the success path, with the failure reason where the
            // success path puts "True".
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "Buy", failReason, seedId);
        }

        public static void PayPropSeedStart(PayChannel channel, string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "PayStart", channel.ToString(), seedId);
        }

        public static void PayPropSeedDone(PayChannel channel, string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "PayDone", channel.ToString(), seedId);
        }
        public static void RestorePurchase()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "RestorePurchase");
        }
        public static void VerifyPayPropSeedFail(PayChannel channel, string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "PayVerifyFail", channel.ToString(), seedId);
        }

        public static void VerifyPayPropSeedRepeat(PayChannel channel, string seedId)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_STORE_CATEGORY, "PayVerifyRepeat", channel.ToString(), seedId);
        }

        public static void GetPropInfo(bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "GetPropInfo", success.ToString());
        }

        public static void SelectProp(string propName)
        {
            // The action text here is "NewSelectProp", and the package methods below use "NewUse",
            // "NewTransProp" and "NewCancelTransProp", so anything reading these events must match
            // those exact strings.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewSelectProp", GetId(propName));
        }

        public static void UsePropFinish(string propName, bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewUse", success.ToString(), GetId(propName));
        }

        public static void RecyclePropFinish(string propName, bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "RecycleProp", success.ToString(), GetId(propName));
        }

        public static void TransPropFinish(string propName, bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewTransProp", success.ToString(), GetId(propName));
        }

        public static void CancelTransPropFinish(string propName, bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewCancelTransProp", success.ToString(), GetId(propName));
        }

        public static void TransPropFinishWithShowTags(string propName, bool success, PropertyShowTags[] propertyShowTags)
        {
            string showTags = "";
            // The lambda appends each tag's text followed by a space, so tags A and B build "A B "
            // and an empty array leaves "".
            propertyShowTags.ForEach(s => showTags += string.Format("{0} ", s));
            // The tag text goes both into the action name and into its own part; with tags A and B
            // the action becomes "NewTransPropWithShowTags[ A B  ]".
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewTransPropWithShowTags[ " + showTags + " ]", showTags, success.ToString(), GetId(propName));
        }

        public static void CancelTransPropFinishWithShowTags(string propName, bool success, PropertyShowTags[] propertyShowTags)
        {
            string showTags = "";
            propertyShowTags.ForEach(s => showTags += string.Format("{0} ", s));
            // Built the same way as TransPropFinishWithShowTags, but with
            // "NewCancelTransPropWithShowTags" as the action.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "NewCancelTransPropWithShowTags[ " + showTags + " ]", showTags, success.ToString(), GetId(propName));
        }

        public static void AcceptPropFinish(string propId, bool success)
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "AcceptProp", success.ToString(), propId);
        }

        public static void GotTable_GotoHome()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "GotTable_GotoHome");
        }

        public static void GotTable_GotoStore()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "GotTable_GotoStore");
        }

        public static void EmptyPackage_GotoHome()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "EmptyPackage_GotoHome");
        }

        public static void EmptyPackage_GotoStore()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, PROP_PACKAGE_CATEGORY, "EmptyPackage_GotoStore");
        }

        /// <summary>
        /// Normalises a prop or type name for event parts: null or empty becomes the literal
        /// "Null", and anything else goes through ToGAUnicodeString.
        /// </summary>
        public static string GetId(string propName)
        {
            return string.IsNullOrEmpty(propName) ? "Null" : propName.ToGAUnicodeString();
        }

        public static void ShowMyHostTable()
        {
            // Adds the current game sign and server id, where the server id is "default" if none
            // is joined.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "ShowMyHostTable", game, safeBetname);
        }

        public static void ShowHostTable()
        {
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "ShowHostTable", game, safeBetname);
        }

        public static void ChangeHostTable(bool selfHasTable)
        {
            // The flag goes in first, followed by the same game and server parts as the other
            // host-table events.
            RecordDesignEvent(GAME_PROPS_STORE_CATEGORY, "ChangeHostTable", selfHasTable.ToString(), game, safeBetname);
        }

        /// <summary>
        /// Records a "start" marker and returns a record whose stopwatch is already running; the
        /// caller keeps the record and passes it to EndPropstoreApi.
        /// </summary>
        public static ApiConsumeTimeRecord BeginPropStoreApi(string apiName)
        {
            RecordDesignEvent(PROPS_API_PROGRESS_CATEGORY, "start", apiName);

            return new ApiConsumeTimeRecord(apiName, Stopwatch.StartNew());
        }

        /// <summary>
        /// Requires the record from BeginPropStoreApi. Calling this twice on one record records the
        /// stop and duration again, because Stop on a stopped Stopwatch leaves ElapsedMilliseconds
        /// unchanged.
        /// </summary>
        public static void EndPropstoreApi(ApiConsumeTimeRecord propStoreApiRecord)
        {
            RecordDesignEvent(PROPS_API_PROGRESS_CATEGORY, "stop", propStoreApiRecord.apiName);
            // The watch is stopped after the stop marker is recorded, so the time spent recording
            // that marker is counted in the duration.
            propStoreApiRecord.stopWatch.Stop();
            // The overload that takes a number as its first argument records the elapsed
            // milliseconds as the event value under the duration category.
            RecordDesignEvent(propStoreApiRecord.stopWatch.ElapsedMilliseconds, PROPS_API_DURATION_CATEGORY, propStoreApiRecord.apiName);
        }
        const string PROP_QUICK_USE = "propQuickUse";
        /// <summary>
        /// 通知获得新道具
        /// </summary>
        public static void NotifyNewProp(bool canUseDirectly, PropEffectMode propEffectMode)
        {
            // Both values are recorded as text, and the effect mode uses its enum member name.
            RecordDesignEvent(PROP_QUICK_USE, "NotifyNewProp", canUseDirectly.ToString(), propEffectMode.ToString());
        }
        /// <summary>
        /// 显示道具轮廓界面
        /// </summary>
        public static void ShowPropOutlineView()
        {
            RecordDesignEvent(PROP_QUICK_USE, "ShowPropOutlineView");
        }
        /// <summary>
        /// 在道具轮廓界面使用道具
        /// </summary>
        public static void UseInPropOutlineView(PropEffectMode propEffectMode, bool isFirstPage)
        {
            // The effect mode goes in before the first-page flag, the reverse of the order
            // NotifyNewProp uses.
            RecordDesignEvent(PROP_QUICK_USE, "UseInPropOutlineView", propEffectMode.ToString(), isFirstPage.ToString());
        }

        /// <summary>
        /// 关闭道具轮廓界面
        /// </summary>
        public static void CloseUsePropOutlineView(bool isByUser)
        {
            RecordDesignEvent(PROP_QUICK_USE, "CloseUsePropOutlineView", isByUser.ToString());
        }

        const string PROP_PACKAGE_SHORTCUT_BAR = "propPackageShortcutBar";
        /// <summary>
        /// 在道具包快捷栏使用道具
        /// </summary>
        public static void UseInPropPackageShortcutBar(string propName)
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "UseInPropPackageShortcutBar", GetId(propName));
        }

        /// <summary>
        /// 在道具包快捷栏使用道具的结果
        /// </summary>
        public static void UseResultInPropPackageShortcutBar(string propName, bool isSucc)
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "UseResultInPropPackageShortcutBar", GetId(propName), isSucc.ToString());
        }

        /// <summary>
        /// 在道具包快捷栏展示道具轮廓界面
        /// </summary>
        public static void PropPackageShortcutBarShowPropOutline()
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "PropPackageShortcutBarShowPropOutline");
        }

        /// <summary>
        /// 关闭道具包快捷栏的道具轮廓界面
        /// </summary>
        public static void ClosePropPackageShortcutBarPropOutlineView(bool isByUser)
        {
            RecordDesignEvent(PROP_QUICK_USE, "ClosePropPackageShortcutBarPropOutlineView", isByUser.ToString());
        }

        /// <summary>
        /// 在道具包快捷栏回收道具
        /// </summary>
        public static void RecycleInPropPackageShortcutBar(string propName)
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "RecycleInPropPackageShortcutBar", GetId(propName));
        }

        /// <summary>
        /// 在道具包快捷栏回收道具的结果
        /// </summary>
        public static void RecycleResultInPropPackageShortcutBar(string propName, bool isSucc)
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "RecycleResultInPropPackageShortcutBar", GetId(propName), isSucc.ToString());
        }

        /// <summary>
        /// 拖动道具按下时
        /// </summary>
        public static void DragPropPress()
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "DragPropPress");
        }

        /// <summary>
        /// 拖动道具放开时
        /// </summary>
        public static void DragPropEnd(bool hasTargetUserName)
        {
            RecordDesignEvent(PROP_PACKAGE_SHORTCUT_BAR, "DragPropEnd", hasTargetUserName.ToString());
        }
        const string REWARD_PREVIEW = "RewardPreview";
        /// <summary>
        /// 显示奖励预览
        /// </summary>
        public static void Preview_Show(PropEffectMode source, Nornerio.Bamboo.Prop.Data.Stored.StoredItemType storedItemType)
        {
            RecordDesignEvent(REWARD_PREVIEW, "Show", source.ToString(), storedItemType.ToString());
        }

        /// <summary>
        /// 奖励预览翻页
        /// </summary>
        public static void Preview_Turn()
        {
            RecordDesignEvent(REWARD_PREVIEW, "Turn");
        }

        const string RED_PACKET_PROP = "redPacketProp";
        /// <summary>
        /// 道具红包分享
        /// </summary>
        public static void ShareRedPacketProp(string propName)
        {
            RecordDesignEvent(RED_PACKET_PROP, "ShareRedPacketProp", GetId(propName));
        }

        /// <summary>
        /// 道具红包分享取消
        /// </summary>
        public static void CancelRedPacketShare(string propName)
        {
            RecordDesignEvent(RED_PACKET_PROP, "CancelRedPacketShare", GetId(propName));
        }

        /// <summary>
        /// 看自己红包二维码取消
        /// </summary>
        public static void CancelRedPacketScan(string propName)
        {
            RecordDesignEvent(RED_PACKET_PROP, "CancelRedPacketScan", GetId(propName));
        }

        public static void ShareRedPacketPropPlatform(string sharePlatform)
        {
            RecordDesignEvent(RED_PACKET_PROP, "ShareRedPacketPropPlatform", sharePlatform);
        }


        /// <summary>
        /// 查看领取道具红包
        /// </summary>
        public static void ShowRedPacketPropReceiver(string propName)
        {
            RecordDesignEvent(RED_PACKET_PROP, "ShowRedPacketPropReceiver", GetId(propName));
        }
        const string NICK_NAME_PROP = "nickNameProp";
        /// <summary>
        /// 显示昵称输入界面
        /// </summary>
        public static void ShowNickNameInput(bool hasSensitiveWords)
        {
            RecordDesignEvent(NICK_NAME_PROP, "ShowNickNameInput", hasSensitiveWords.ToString());
        }

        /// <summary>
        /// 取消昵称输入
        /// </summary>
        public static void CancelNickNameInput()
        {
            RecordDesignEvent(NICK_NAME_PROP, "CancelNickNameInput");
        }

        /// <summary>
        /// 确定昵称输入
        /// </summary>
        public static void ConfirmNickNameInput()
        {
            RecordDesignEvent(NICK_NAME_PROP, "ConfirmNickNameInput");
        }

        /// <summary>
        /// 昵称输入无效
        /// </summary>
        public static void InvalidNickNameInput()
        {
            RecordDesignEvent(NICK_NAME_PROP, "InvalidNickNameInput");
        }

        /// <summary>
        /// Nested helpers that put "propStore" itself as the category, while the outer methods pass
        /// it as a second part under GAME_PROPS_STORE_CATEGORY.
        /// </summary>
        public static class PropStore
        {
            const string Tab = "propStore";
            public static void RequireShow(string from)
            {
                RecordDesignEvent(Tab, "RequireShow", from);
            }

            public static void Error()
            {
                RecordDesignEvent(Tab, "Error", "webError");
            }

            public static void Show(bool isShow)
            {
                RecordDesignEvent(Tab, "Show", isShow.ToString());
            }

            public static void ClickTypeTab(string typeName)
            {
                // Calls ToGAUnicodeString directly instead of GetId, so there is no "Null"
                // substitution for an empty name.
                RecordDesignEvent(Tab, "ClickTypeTab", typeName.ToGAUnicodeString());
            }

            public static void ClickSeed(PropertySeed seed)
            {
                // Uses the seed's name rather than an id as the recorded part, and BuySeed and
                // BuySeedSuccess below do the same.
                RecordDesignEvent(Tab, "ClickSeed", seed.name.ToGAUnicodeString());
            }

            public static void BuySeed(PropertySeed seed)
            {
                RecordDesignEvent(Tab, "BuySeed", seed.name.ToGAUnicodeString());
            }

            public static void BuySeedSuccess(PropertySeed seed)
            {
                RecordDesignEvent(Tab, "BuySeedSuccess", seed.name.ToGAUnicodeString());
            }

            public static void GuideToPropWhenLack(PropertyRewardType resource, bool confirm)
            {
                // The missing resource is recorded by its enum member name, followed by whether
                // the user confirmed the guide.
                RecordDesignEvent(Tab, "GuideToPropWhenLack", resource.ToString(), confirm.ToString());
            }

            public static void GuideToStoreWhenLack(PropertyRewardType resource, bool confirm)
            {
                RecordDesignEvent(Tab, "GuideToStoreWhenLack", resource.ToString(), confirm.ToString());
            }
        }
    }
}
