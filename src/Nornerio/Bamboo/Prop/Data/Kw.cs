/*
 * Gathers the string constants that name keys and values in the program's data, in nested static
 * classes grouped by the prefix before the slash. Keys take the form prefix/name, such as prop/id.
 * The values a key can hold mostly take the form prefix.key/value, so camera.type/closeup is a
 * value of camera/type and prop.status/ok a value of prop/status. Enums in this namespace, such as
 * PropertyStatus and StoredItemType, pass these constants to the CommField attribute to pair each
 * member with one string. Because they are const, every use is copied into the calling assembly at
 * compile time, so a changed string reaches other assemblies only once they are rebuilt.
 */
using System;

namespace  Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// Only constants and nested static classes live here, and nothing is instantiated. Being const
    /// is what lets these strings serve as attribute arguments, which a static readonly field could
    /// not.
    /// </summary>
    public static class Kw
    {
        #region ns: reason, for error when set or get property
        /// <summary>
        /// Reason, ErrorMsg and ErrorTip carry no prefix, and neither do the strings from NoUser to
        /// SaleOut below them, so a match must use the exact bare string.
        /// </summary>
        public const string Reason = "reason";
        public const string ErrorMsg = "error-msg";
        public const string ErrorTip = "error-tip";

        /// <summary>
        /// Singlegame tags PropertyTaskType.singleGame, and MsxyEasy and MsxyDevil tag
        /// PropertyTaskGameType. The last two hold the same strings as ServerGame.MsxyEasy and
        /// ServerGame.MsxyDevil, so a comparison by value cannot tell them apart.
        /// </summary>
        public const string Singlegame = "singlegame";
        public const string MsxyEasy = "msxy_easy";
        public const string MsxyDevil = "msxy_devil";
        public const string All = "all";

        public const string NoUser = "no-user";
        public const string UserLocked = "user-locked";
        public const string NotOwner = "not-owner";
        public const string StatusNotOk = "status-not-ok";
        public const string ContainSensitiveWords = "contain-sensitive-words";
        public const string NotYourAddress = "not-your-address";
        public const string NotTransferable = "not-transferable";
        public const string NotFound = "not-found";
        /// <summary>
        /// The question mark belongs to the string and must be part of any match, as with
        /// seed/sale?, prop/can-transfer?, prop/can-accept-transfer? and recycle/enable?.
        /// </summary>
        public const string NotSale = "not-sale?";
        public const string NotSupportMoney = "not-support-money";
        public const string BalanceNotEnough = "balance-not-enough";
        public const string GemNotEnough = "gem-not-enough";
        public const string OwnUpperLimit = "own-upper-limit";
        public const string CondNotSatisfy = "cond-not-satisfy";
        public const string TradeNotFound = "trade-not-found";
        public const string TradeError = "trade-error";
        public const string TradeUnpaid = "trade-unpaid";
        public const string VerifyFail = "verify-fail";
        public const string CanNotRecycle = "can-not-recycle";
        public const string CASFailed = "cas-failed";
        public const string ErrorOption = "error-option";
        public const string NoAddress = "no-address";
        public const string PassNoNickname = "pass-no-nickname";
        public const string NotAllow = "not-allow";
        public const string SaleOut = "sale-out";
        #endregion

        #region ns: address

        public static class NsAddress
        {
            public const string Id = "address/id";
            public const string ContractName = "address/contact-name";
            public const string Phone = "address/phone";
            public const string Street = "address/street";
        }
        #endregion

        #region ns: camera

        /// <summary>
        /// Keys of a camera; CameraEnums.cs tags CameraId with the NsCameraId strings and
        /// CameraType with the NsCameraType strings.
        /// </summary>
        public static class NsCamera
        {
            public const string Id = "camera/id";
            public const string Type = "camera/type";
        }
        
        public static class NsCameraId
        {
            /// <summary>
            /// This value keeps the camera/ prefix of the keys instead of a camera.id/ prefix, so
            /// its prefix alone does not mark it as a value.
            /// </summary>
            public const string GameWaitOtherPlay = "camera/game-wait-other-play";
        }
        
        public static class NsCameraType
        {
            /// <summary>
            /// These tag CameraType.None, which is 0, and CameraType.Closeup, which is 1.
            /// </summary>
            public const string None = "camera.type/none";
            public const string Closeup = "camera.type/closeup";
        }
        
        #endregion

        #region ns: category

        /// <summary>
        /// NsProp.CategoryId and NsProp.CategoryOwnlimit hold these same two strings, so each pair
        /// of constants names one key.
        /// </summary>
        public static class NsCategory
        {
            public const string Id = "category/id";
            public const string OwnLimit = "category/own-limit";
        }
        #endregion

        #region ns: entity


        public static class NsEntity
        {
            /// <summary>
            /// entity/created-at is a different string from prop/created-at, so the two created-at
            /// keys never match each other.
            /// </summary>
            public const string CreatedAt = "entity/created-at";
            public const string Id = "entity/id";
            public const string Duration = "entity/duration";
        }
        #endregion

        #region ns: experience

        public static class NsExperience
        {
            public const string game = "experience/game";
            public const string amount = "experience/amount";
        }
        #endregion

        #region ns: game

        public static class NsGame
        {
            /// <summary>
            /// ScoreId and Score are separate keys; game/score is also the op name in the IApiQuery
            /// example.
            /// </summary>
            public const string ScoreId = "game/score-id";
            public const string Score = "game/score";
            public const string Type = "game/type";
        }
        #endregion

        #region ns: game skill

        public static class NsGameSkill
        {
            /// <summary>
            /// GameSkillType uses the game-skill/ prefix while the two effects below use
            /// match-three-effect/, so one class holds strings from two prefixes.
            /// </summary>
            public const string GameSkillType = "game-skill/type";
            
            public const string MatchThreeExplosionAll = "match-three-effect/explosion-all";
            public const string MatchThreeReduceTime = "match-three-effect/reduce-time";
        }
        #endregion

        #region ns: gem

        public static class NsGem
        {
            public const string Amount = "gem/amount";
        }
        #endregion

        #region ns: hyperlink


        /// <summary>
        /// Audio, Text and Url appear both here and in NsHyperlinkType with different strings:
        /// hyperlink/audio is a key, while hyperlink.type/audio is a value of hyperlink/type.
        /// </summary>
        public static class NsHyperlink
        {
            public const string Type = "hyperlink/type";
            public const string Audio = "hyperlink/audio";
            public const string Text = "hyperlink/text";
            public const string Url = "hyperlink/url";
        }

        /// <summary>
        /// These are the values of hyperlink/type, thirteen in all, each with the hyperlink.type/
        /// prefix.
        /// </summary>
        public static class NsHyperlinkType
        {
            public const string Audio = "hyperlink.type/audio";
            public const string Text = "hyperlink.type/text";
            public const string Game = "hyperlink.type/game";
            public const string Prop = "hyperlink.type/prop";
            public const string Seed = "hyperlink.type/seed";
            public const string User = "hyperlink.type/user";
            public const string Store = "hyperlink.type/prop-store";
            public const string Package = "hyperlink.type/prop-package";
            public const string Record = "hyperlink.type/record";
            public const string MessageSender = "hyperlink.type/message-sender";
            public const string MessageContents = "hyperlink.type/message-contents";
            public const string GameSkill = "hyperlink.type/game-skill";
            public const string Url = "hyperlink.type/url";
        }
        #endregion

        #region ns: level

        /// <summary>
        /// These level/ keys are separate from the honor keys in NsUser, such as user/honor-level
        /// and user/honor-exp-to-upgrade.
        /// </summary>
        public static class NsLevel
        {
            public const string Value = "level/value";
            public const string TotalExp = "level/total-exp";
            public const string ExpInThisLevel = "level/exp-in-this-level";
            public const string ExpNeedByUpgrade = "level/exp-need-by-upgrade";
        }
        #endregion

        #region ns: lottery

        public static class NsLottery
        {
            /// <summary>
            /// lottery/rewards is its own key, distinct from prize/rewards, prop/rewards,
            /// recycle/rewards and option/rewards.
            /// </summary>
            public const string Rewards = "lottery/rewards";
            public const string Prizes = "lottery/prizes";
        }
        #endregion

        #region ns: message contents
        
        public static class NsMessageContents
        {
            /// <summary>
            /// Both keys use the message/ prefix, not message-contents/, and TextContent is
            /// message/content-text.
            /// </summary>
            public const string SenderUser = "message/sender-user";
            public const string TextContent = "message/content-text";
        }
        #endregion

        #region ns: op

        /// <summary>
        /// In the IApiQuery example a query pairs :op/name with the op keyword and :op/pull with a
        /// vector of attributes; these are those two keys as strings.
        /// </summary>
        public static class NsOp
        {
            public const string Name = "op/name";
            public const string Pull = "op/pull";
        }
        #endregion

        #region ns: phone redeem

        public static class NsPhoneRedeem
        {
            /// <summary>
            /// These phone-redeem/ keys are apart from the reward type value
            /// reward.type/phone-redeem.
            /// </summary>
            public const string Amout = "phone-redeem/amount";
            public const string PhoneNumber = "phone-redeem/phone-number";
        }
        #endregion

        #region ns: price type

        /// <summary>
        /// SeedPriceType tags Wuxing, Gem and Money with these in that order, so Wuxing is 0, Gem 1
        /// and Money 2, the reverse of the order here.
        /// </summary>
        public static class NsPriceType
        {
            public const string Money = "price.type/money";
            public const string Gem = "price.type/gem";
            public const string Wuxing = "price.type/wuxing";
        }
        #endregion

        #region ns: prize

        public static class NsPrize
        {
            /// <summary>
            /// The prize/ keys are a weight and a rewards key; the latter is distinct from
            /// lottery/rewards.
            /// </summary>
            public const string Weight = "prize/weight";
            public const string Rewards = "prize/rewards";
        }
        #endregion

        #region ns: prop

        /// <summary>
        /// Keys of a prop, mostly under prop/. CategoryId, CategoryOwnlimit, RecycleEnable and
        /// RecycleRewards use category/ and recycle/ instead, and the first two equal NsCategory.Id
        /// and NsCategory.OwnLimit.
        /// </summary>
        public static class NsProp
        {
            public const string Id = "prop/id";
            public const string Name = "prop/name";
            public const string Desc = "prop/description";
            /// <summary>
            /// Appr and Appearance are two distinct strings, prop/appr and prop/appearance, while
            /// ApprLevel is prop/appearance-level; match each one by its string.
            /// </summary>
            public const string Appr = "prop/appr";
            public const string Appearance = "prop/appearance";
            public const string Color = "prop/color";
            public const string ApprLevel = "prop/appearance-level";
            public const string EffectLevel = "prop/effect-level";
            public const string AutoUse = "prop/auto-use";
            public const string Types = "prop/types";
            public const string Owner = "prop/owner";
            public const string Status = "prop/status";
            public const string CreatedAt = "prop/created-at";
            public const string Category = "prop/category";
            public const string CategoryId = "category/id";
            public const string CategoryOwnlimit = "category/own-limit";
            public const string Rewards = "prop/rewards";
            public const string ValidFrom = "prop/valid-from";
            public const string ValidTo = "prop/valid-to";
            public const string UsedAt = "prop/used-at";
            /// <summary>
            /// Transferring appears twice with different strings: prop/transferring here is a key,
            /// while prop.status/transferring in NsPropStatus is a status value.
            /// </summary>
            public const string Transferring = "prop/transferring";
            public const string SortIdx = "prop/sort-index";
            public const string UseDesc = "prop/use-description";
            public const string TransDesc = "prop/trans-description";
            /// <summary>
            /// Both keys end in a question mark that is part of the string.
            /// </summary>
            public const string CanTransfer = "prop/can-transfer?";
            public const string CanAcceptTransfer = "prop/can-accept-transfer?";
            public const string UseConds = "prop/use-conds";
            public const string TransConds = "prop/transfer-conds";
            public const string AcceptTransConds = "prop/accept-transfer-conds";
            public const string FormerOwners = "prop/former-owners";
            public const string Children = "prop/children";
            public const string Seed = "prop/seed";
            public const string AfterUse = "prop/after-use";
            public const string redPacketReceiver = "prop/red-pack-receiver";
            public const string Recycle = "prop/recycle";
            public const string RecycleEnable = "recycle/enable?";
            public const string RecycleRewards = "recycle/rewards";
        }
        
        /// <summary>
        /// These keys are under appearance/. The show-tag values in the next class use
        /// appearance.show-tag/, singular, while this key is appearance/show-tags.
        /// </summary>
        public static class NsPropAppearance
        {
            public const string Body = "appearance/body";
            public const string Shell = "appearance/shell";
            public const string Level = "appearance/level";
            public const string ShowTags = "appearance/show-tags";
        }

        public static class NsPropAppearanceShowTags
        {
            /// <summary>
            /// PropertyShowTags tags winWin 1, limitedTime 2, battle 3 and winWinGuide 4 with
            /// these, in this order.
            /// </summary>
            public const string WinWin = "appearance.show-tag/win-win";
            public const string LimitedTime = "appearance.show-tag/limited-time";
            public const string Battle = "appearance.show-tag/battle";
            public const string WinWinGuide = "appearance.show-tag/win-win-guide";
        }

        public static class NsPropStatus
        {
            /// <summary>
            /// PropertyStatus numbers these in this order, used 1 to transferring 5, and also names
            /// ok as Owned and UNUSED.
            /// </summary>
            public const string Used = "prop.status/used";
            public const string Expired = "prop.status/expired";
            public const string Waiting = "prop.status/waiting";
            public const string Ok = "prop.status/ok";
            public const string Transferring = "prop.status/transferring";
        }
        #endregion
        #region ns: real
        public static class NsReal
        {
            /// <summary>
            /// This is real/description; the reward value reward.type/real in NsRewardType uses the
            /// same word.
            /// </summary>
            public const string Description = "real/description";
        }
        #endregion

        #region ns: record

        public static class NsRecord
        {
            public const string RecordCode = "record/record-code";
        }
        #endregion

        #region ns: red packet

        public static class NsRedPacket
        {
            /// <summary>
            /// These red-packet/ keys are apart from prop/red-pack-receiver in NsProp, which uses
            /// red-pack rather than red-packet.
            /// </summary>
            public const string Amount = "red-packet/amount";
            public const string Sender = "red-packet/sender";
            public const string ActName = "red-packet/act-name";
            public const string Wishing = "red-packet/wishing";
        }
        #endregion

        #region ns: region

        public static class NsRegion
        {
            /// <summary>
            /// These region/ keys are apart from user/region in NsUser.
            /// </summary>
            public const string Id = "region/id";
            public const string Name = "region/name";
        }
        #endregion

        #region for gift

        public static class NsReward
        {
            /// <summary>
            /// These are reward/ keys; the value under reward/type is one of the reward.type/
            /// strings in NsRewardType.
            /// </summary>
            public const string Type = "reward/type";
            public const string Seed = "reward/seed";
            public const string Appr = "reward/appr";
            public const string Color = "reward/color";
            public const string Store = "reward/store";
        }

        /// <summary>
        /// PropertyRewardType tags members 1 to 13 with these but numbers them in its own order:
        /// wuxing 1, seed 2, store 3, goods 4, accumulatedStore 13. The order here says nothing of
        /// the numbers.
        /// </summary>
        public static class NsRewardType
        {
            public const string Wuxing = "reward.type/wuxing";
            public const string Seed = "reward.type/seed";
            public const string Store = "reward.type/store";
            public const string AccumulatedStore = "reward.type/accumulated-store";
            /// <summary>
            /// Goods is reward.type/real and tags PropertyRewardType.goods, which is 4.
            /// </summary>
            public const string Goods = "reward.type/real";
            public const string PhoneRedeem = "reward.type/phone-redeem";
            public const string Task = "reward.type/task";
            public const string Lottery = "reward.type/lottery";
            public const string Gem = "reward.type/gem";
            public const string RedPacket = "reward.type/red-packet";
            public const string NickName = "reward.type/nick-name";
            public const string Experience = "reward.type/experience";
            public const string Select = "reward.type/select";
        }
        #endregion
        #region ns: seed

        public static class NsSeed
        {
            /// <summary>
            /// These are seed/ keys. The nested TimeType shares its name with the TimeType enum in
            /// this namespace, which reaches it as Kw.NsSeed.TimeType.
            /// </summary>
            public const string Id = "seed/id";
            public const string AppleProductId = "seed/apple-product-id";
            public const string Price = "seed/price";
            public const string PriceType = "seed/price-type";
            public const string Sale = "seed/sale?";
            /// <summary>
            /// ValidStart and ValidStop are seed/valid-start and seed/valid-stop, different from
            /// prop/valid-from and prop/valid-to.
            /// </summary>
            public const string ValidStart = "seed/valid-start";
            public const string ValidStop = "seed/valid-stop";
            public const string StartType = "seed/start-type";
            public const string StopType = "seed/stop-type";

            public static class TimeType
            {
                /// <summary>
                /// The TimeType enum tags Duration 0, Absolute 1 and WithDay 2 with these.
                /// </summary>
                public const string Duration = "time.type/duration";
                public const string Absolute = "time.type/absolute";
                public const string WithDay = "time.type/with-day";
            }
        }
        #endregion
        #region ns: select

        public static class NsSelect
        {
            /// <summary>
            /// select/options sits beside the option/ keys in NsSelectOption; reward.type/select
            /// tags PropertyRewardType.select, which is 12.
            /// </summary>
            public const string options = "select/options";
        }
        #endregion

        #region ns: select option

        public static class NsSelectOption
        {
            public const string name = "option/name";
            public const string rewards = "option/rewards";
        }
        #endregion
        
        #region ns: sensitive

        public static class NsSensitive
        {
            /// <summary>
            /// This is sensitive/words; the error string contain-sensitive-words at the top of Kw
            /// is a separate bare value.
            /// </summary>
            public const string words = "sensitive/words";
        }
        #endregion

        #region ns: server

        public static class NsServer
        {
            /// <summary>
            /// These are server/ keys; system/game-servers in NsSystem is a separate key.
            /// </summary>
            public const string Name = "server/name";
            public const string GameType = "server/game-type";
            public const string Address = "server/address";
            public const string Port = "server/port";
            public const string BetCount = "server/bet-count";

            public const string PlayerCount = "server/player-count";
            public const string MaxPlayer = "server/max-player";
            public const string MaxRoom = "server/max-room";
        }

        public static class ServerGame
        {
            /// <summary>
            /// These are bare game names with no prefix, tagged on ServerGameType 1 to 21. The
            /// numbers follow that enum's order, so MsxyEasy is 18, MsxyDevil 19 and JiBuQi 20,
            /// though JiBuQi comes first here.
            /// </summary>
            public const string PHZ = "phz";
            public const string HGW = "hgw";
            public const string BYZP = "byzp";
            public const string CSMJ = "csmj";
            public const string NCMJ = "ncmj";
            public const string MITEDEX = "mitedex";
            public const string HZZZMJ = "hzzzmj";
            public const string PDK = "pdk";
            public const string PDK15 = "pdk15";
            public const string EQW = "eqw";
            public const string SREQW = "sreqw";
            public const string SDH = "sdh";
            public const string EDH = "edh";
            public const string NCGZ = "ncgz";
            public const string SITUAN = "situan";
            public const string DDZ = "ddz";
            public const string XiaoXiaoLe = "xiao-xiao-le";
            public const string JiBuQi = "ji-bu-qi";
            /// <summary>
            /// Same strings as Kw.MsxyEasy and Kw.MsxyDevil at the top of Kw.
            /// </summary>
            public const string MsxyEasy = "msxy_easy";
            public const string MsxyDevil = "msxy_devil";
            public const string Hall = "hall";
        }
        #endregion

        #region ns: store

        public static class NsStore
        {
            /// <summary>
            /// These are store/ keys; BetRange, Games and Platforms share their names with members
            /// of ILimitation.
            /// </summary>
            public const string Type = "store/type";
            public const string Name = "store/name";
            public const string Id = "store/id";
            public const string ValidDuration = "store/valid-duration";
            public const string BetRange = "store/bet-range";
            public const string Games = "store/games";
            public const string Platforms = "store/platforms";
            public const string Appr = "store/appr";
            public const string Description = "store/description";
        }

        public static class NsStoreType
        {
            /// <summary>
            /// StoredItemType tags members 1 to 17 with these in its own order: halo 10, gameAction
            /// 11, roomTheme 12. The order here does not give the numbers.
            /// </summary>
            public const string TableTopMat = "store.type/table-top-mat";
            public const string TableTopImg = "store.type/table-top-img";
            public const string TableEdgeMat = "store.type/table-edge-mat";
            public const string TableEdgeImg = "store.type/table-edge-img";
            public const string TableAtmosphere = "store.type/table-atmosphere";
            public const string ClothesUpper = "store.type/clothes-upper";
            public const string ClothesLower = "store.type/clothes-lower";
            public const string AvatarHair = "store.type/avatar-hair";
            public const string AvatarFace = "store.type/avatar-face";
            public const string RoomTheme = "store.type/room-theme";
            public const string GameAction = "store.type/game-action";
            public const string Halo = "store.type/halo";
            public const string Honor = "store.type/honor";
            public const string CountdownTimer = "store.type/countdown-timer";
            public const string Camera = "store.type/camera";
            public const string GameRight = "store.type/game-right";
            public const string ChatRight = "store.type/chat-right";
        }
        #endregion

        #region ns: system

        public static class NsSystem
        {
            public const string Now = "system/now";
            public const string GameServers = "system/game-servers";
        }
        #endregion

        #region ns: task

        public static class NsTask
        {
            /// <summary>
            /// These are task/ keys. PropertyTaskType and PropertyTaskGameType tag their members
            /// with the bare Singlegame, MsxyEasy and MsxyDevil strings, not with task/ values.
            /// </summary>
            public const string Type = "task/type";
            public const string GameType = "task/game-type";
            public const string Description = "task/description";
        }
        #endregion

        #region ns: third

        public static class NsThird
        {
            public const string Keys = "third/keys";
        }
        #endregion

        #region ns: type

        public static class NsType
        {
            /// <summary>
            /// These are type/ keys, with their own sort-index separate from prop/sort-index.
            /// </summary>
            public const string Name = "type/name";
            public const string Level = "type/level";
            public const string SortIdx = "type/sort-index";
            public const string TopWhenMatch = "type/top-when-match";
        }
        #endregion

        #region ns: user

        public static class NsUser
        {
            /// <summary>
            /// These are user/ keys. Several share their last part with an NsStoreType value, as
            /// user/table-top-mat does with store.type/table-top-mat.
            /// </summary>
            public const string Name = "user/name";
            public const string Gem = "user/gem";
            public const string Balance = "user/balance";
            public const string BankBalance = "user/bank-balance";
            public const string Levels = "user/levels";
            public const string Region = "user/region";
            public const string Items = "user/items";
            public const string TableTopMat = "user/table-top-mat";
            public const string TableTopImg = "user/table-top-img";
            public const string TableEdgeMat = "user/table-edge-mat";
            public const string TableEdgeImg = "user/table-edge-img";
            public const string TableAtmosphere = "user/table-atmosphere";
            public const string ClothesUpper = "user/clothes-upper";
            public const string ClothesLower = "user/clothes-lower";
            public const string AvatarHair = "user/avatar-hair";
            public const string AvatarFace = "user/avatar-face";
            public const string AvatarGender = "user/avatar-gender";
            public const string Games = "user/games";
            public const string Addresses = "user/addresses";
            /// <summary>
            /// NickName is user/nick-name, hyphenated, unlike wechat/nickname in NsWechat.
            /// </summary>
            public const string NickName = "user/nick-name";
            public const string GameActions = "user/game-actions";
            public const string Friends = "user/friends";
            public const string RoomTheme = "user/room-theme";
            public const string Halos = "user/halos";
            public const string Honors = "user/honors";
            public const string HonorExperience = "user/honor-experience";
            public const string HonorLevel = "user/honor-level";
            public const string HonorExpToUpgrade = "user/honor-exp-to-upgrade";
            public const string countdownTimer = "user/countdown-timer";
            public const string Cameras = "user/cameras";

            /// <summary>
            /// These keys and values use game-action/ rather than user/. scene and action are keys,
            /// and Scenes and Actions hold their game-action.scene/ and game-action.action/ values.
            /// </summary>
            public static class GameAction
            {
                public const string scene = "game-action/scene";
                public const string action = "game-action/action";

                public static class Actions
                {
                    /// <summary>
                    /// StoredGameAction tags Classic 1 and Modern 2 with these.
                    /// </summary>
                    public const string Classic = "game-action.action/classic";
                    public const string Modern = "game-action.action/modern";
                }

                public static class Scenes
                {
                    /// <summary>
                    /// StoredGameActionScene tags CardBomb 0 to DDZRocket 4 with these, in this
                    /// order.
                    /// </summary>
                    public const string CardBomb = "game-action.scene/card-bomb";
                    public const string CardPlane = "game-action.scene/card-plane";
                    public const string CardMax = "game-action.scene/card-max";
                    public const string CardLast = "game-action.scene/card-last";
                    public const string DDZRocket = "game-action.scene/card-ddz-rocket";
                }
            }
        }

        public static class NsUserAvatarGender
        {
            /// <summary>
            /// StoredAvatarGenderType tags Male 1 and Female 2 with these; its Null 0 has no
            /// string.
            /// </summary>
            public const string Male = "user.avatar-gender/male";
            public const string Female = "user.avatar-gender/female";
        }

        public static class NsUserHalo
        {
            /// <summary>
            /// Ten numbered keys, user/halo-1 to user/halo-10, separate from user/halos in NsUser.
            /// </summary>
            public const string Halo1 = "user/halo-1";
            public const string Halo2 = "user/halo-2";
            public const string Halo3 = "user/halo-3";
            public const string Halo4 = "user/halo-4";
            public const string Halo5 = "user/halo-5";
            public const string Halo6 = "user/halo-6";
            public const string Halo7 = "user/halo-7";
            public const string Halo8 = "user/halo-8";
            public const string Halo9 = "user/halo-9";
            public const string Halo10 = "user/halo-10";
        }
        #endregion

        #region ns: wechat

        public static class NsWechat
        {
            /// <summary>
            /// These are wechat/ keys; NickName here has no hyphen: wechat/nickname.
            /// </summary>
            public const string NickName = "wechat/nickname";
            public const string OpenId = "wechat/open-id";
            public const string HeadImageUrl = "wechat/head-image-url";
            public const string AuthUrl = "wechat/authorize-url";
        }
        #endregion

        #region ns: wuxing

        public static class NsWuxing
        {
            /// <summary>
            /// wuxing/amount is a separate key from gem/amount in NsGem.
            /// </summary>
            public const string Amount = "wuxing/amount";
        }
        #endregion
    }
}
