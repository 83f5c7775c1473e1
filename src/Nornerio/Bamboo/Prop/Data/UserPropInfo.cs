/*
 * Holds a user's name, gem count, two balances, region, levels, addresses, nickname, honor values
 * and friends on top of the stored-item hub. AllKeysToPull generates the whole pattern from the
 * type, passing true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    public sealed class UserPropInfo : StoredItemHub
    {
        [CommField("user/name")] public string userName;

        [CommField("user/gem")] public long userGem;

        /// <summary>
        /// Field names differ from their keys: coin reads user/bank-balance, and wuxing reads
        /// user/balance.
        /// </summary>
        [CommField("user/bank-balance")]
        public long coin;

        [CommField("user/balance")] public long wuxing;

        [CommField("user/region")] public UserRegion region;

        [CommField("user/levels")] public UserLevels levels;

        [CommField("user/addresses")] public Address[] addresses;

        [CommField("user/nick-name")] public string nickName;

        [CommField("user/honor-level")] public long honorLevel;

        [CommField("user/honor-exp-to-upgrade")]
        public long honorExpToUpgrade;

        /// <summary>
        /// Friends is a property rather than a field, unlike the other members here.
        /// </summary>
        [CommField("user/friends")]
        public String[] Friends { get; set; }

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        [ExcludeFromCodeCoverage]
        public static Edn AllKeysToPull()
        {
            return EdnHelper.GeneratePullStr<UserPropInfo>(true);
        }
    }
}
