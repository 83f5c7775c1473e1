/*
 * Numbers the reward types, tagging each of 1 through 13 with a CommField string from
 * Kw.NsRewardType; none is -1 and unknow is 0, and neither is tagged. The other members are
 * aliases, each equal to one of the tagged values, so any of them converts to the same number.
 * Because several names share one value, Enum.ToString on such a value may return any of those
 * names, so compare values, not names.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    public enum PropertyRewardType
    {
        none = -1,
        unknow = 0,
        [CommField(Kw.NsRewardType.Wuxing)] wuxing = 1,
        [CommField(Kw.NsRewardType.Seed)] seed = 2,
        [CommField(Kw.NsRewardType.Store)] store = 3,
        [CommField(Kw.NsRewardType.Goods)] goods = 4,
        [CommField(Kw.NsRewardType.PhoneRedeem)] telephoneCharge = 5,
        [CommField(Kw.NsRewardType.Task)] task = 6,
        [CommField(Kw.NsRewardType.Lottery)] lottery = 7,
        [CommField(Kw.NsRewardType.Gem)] gem = 8,
        [CommField(Kw.NsRewardType.RedPacket)] redPacket = 9,
        [CommField(Kw.NsRewardType.NickName)] nickName = 10,

        [CommField(Kw.NsRewardType.Experience)]
        experience = 11,

        [CommField(Kw.NsRewardType.Select)] select = 12,

        [CommField(Kw.NsRewardType.AccumulatedStore)]
        accumulatedStore = 13,

        // The same values under the names other callers use. The server's numbers for sign and
        // storeItemGroup are not known: they take the next free values and have no keyword.
        PROP = seed,
        /// <summary>
        /// C# names are case-sensitive, so Seed and seed are two members with one value, 2;
        /// Enum.Parse with ignoreCase accepts either and yields the same value.
        /// </summary>
        Seed = seed,
        Goods = goods,
        REAL_THING = goods,
        TelephoneCharge = telephoneCharge,
        PhoneRedeem = telephoneCharge,
        PhoneDeposit = telephoneCharge,
        PHONE = telephoneCharge,
        Task = task,
        TASK = task,
        LotteryGenerator = lottery,
        Currency = gem,
        GEM = gem,
        WUXING = wuxing,
        WuXing = wuxing,
        RedPacket = redPacket,
        ENVELOPE = redPacket,
        StoreItem = store,
        NickName = nickName,
        BattlePassEpLevel = experience,
        EXPERIENCE = experience,
        None = none,
        seedWrapper = seed,
        /// <summary>
        /// Sign is 14 and StoreItemGroup 15, after accumulatedStore at 13, so a new tagged type
        /// needs a number above 15.
        /// </summary>
        Sign = 14,
        StoreItemGroup = 15,
        PREDICTION = wuxing,
        PLAYER_CURRENCY_WUXING = wuxing,
        JustWuxing = wuxing,
        wuxingGift = wuxing,
        PROP_STORE_CURRENCY_DIAMOND = gem,
        JustGem = gem,
        USER_ITEM = store,
        Avatar = store,
        HostRoom = accumulatedStore,
        storedItemGift = store,
        USER_ITEMS = accumulatedStore,
        NEST = seed,
        SeedContainer = seed,
        Prop = seed,
        NEST_RANDOM = lottery,
        ALIAS = nickName,
        realObj = goods,
        phoneRedeemGift = telephoneCharge,
        ShareRedPacket = redPacket,
        GiftWithText = redPacket,
        SelectableReward = select,
        openBox = select,
    }
}
