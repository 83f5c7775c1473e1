/*
 * Describes prop types and arranges them by level. PropType holds a name, a level, a sort index
 * and an optional hyperlink. AllKeysToPull builds the EDN pattern for those keys and nests the
 * hyperlink keys under type/top-when-match. Compare orders types, and FormatTypes turns an array
 * into one indexed by typeLevel. PullKeys holds ready-made EDN keywords.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    using Nornerio.Bamboo.Utils;

    /// <summary>
    /// 通用物品种类元信息类
    /// </summary>
    [Serializable]
    public class PropType
    {
        /// <summary>
        /// Sentinel that FormatTypes skips when checking order and uses to fill gaps. It is
        /// recognised by reference, so changing its fields changes every slot that holds it.
        /// </summary>
        public static readonly PropType Empty = new PropType {typeName = "其他", sortIdx = -1};

        public static readonly PropType All = new PropType {typeName = "全部", sortIdx = -1};

        [CommField("type/name")] public string typeName;

        [CommField("type/level")] public int typeLevel;

        [CommField("type/sort-index")]
        public int sortIdx;

        [CommField("type/top-when-match")]
        public IHyperlink topWhenMatch;

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        public static Edn AllKeysToPull()
        {
            return EdnHelper.Vector(EdnHelper.UnpackVec(
                EdnHelper.GeneratePullStrForSimpleFields<PropType>(),
                EdnHelper.KwMap("type/top-when-match", EdnHelper.GeneratePullStr<IHyperlink>(true))));
        }

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        public override string ToString()
        {
            return $"[PropType:{typeLevel}-{typeName},{sortIdx}]";
        }

        /// <summary>
        /// Orders by typeLevel ascending, then sortIdx descending, then typeName by ordinal
        /// comparison. With equal levels, a.sortIdx 5 and b.sortIdx 2 give 2 - 5 = -3, so a comes
        /// first. Both arguments must be non-null.
        /// </summary>
        public static int Compare(PropType a, PropType b)
        {
            var ret = a.typeLevel - b.typeLevel;
            if (ret == 0)
            {
                ret = b.sortIdx - a.sortIdx;
            }

            if (ret == 0)
            {
                ret = string.CompareOrdinal(a.typeName, b.typeName);
            }

            return ret;
        }

        /// <summary>
        /// Returns an array in which slot i holds the type whose typeLevel is i. If every non-null
        /// entry other than Empty already sits at its own level and no entry is null, the input
        /// comes back unchanged. Otherwise the array is rebuilt with length maxLevel + 1: types at
        /// levels 2 and 0 give length 3, with slot 1 set to Empty. Levels are used as indexes, and
        /// a later type with a repeated level overwrites an earlier one.
        /// </summary>
        public static PropType[] FormatTypes(PropType[] types)
        {
            var isSortedArray = true;
            var maxLevel = 0;
            for (var i = 0; i < types.SafeLength(); i++)
            {
                var t = types[i];
                if (t == null)
                {
                    isSortedArray = false;
                }
                else if (t == Empty)
                {
                    continue;
                }
                else
                {
                    maxLevel = Math.Max(maxLevel, t.typeLevel);
                    if (t.typeLevel != i)
                    {
                        isSortedArray = false;
                    }
                }
            }

            if (isSortedArray) return types;

            var ret = new PropType[maxLevel + 1];
            for (var i = 0; i < types.Length; i++)
            {
                var t = types[i];
                if (t != null)
                {
                    ret[t.typeLevel] = t;
                }
            }

            for (var i = 0; i < ret.Length; i++)
            {
                if (ret[i] == null) ret[i] = Empty;
            }

            return ret;
        }
    }

    /// <summary>
    /// EDN keywords created once when the class initialises, for user, address, phone-redeem, op,
    /// entity, wechat, third and option fields.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class PullKeys
    {
        public static readonly Edn KwUserAddresses = EdnHelper.ParseKw("user/addresses");
        public static readonly Edn KwUserNickName = EdnHelper.ParseKw("user/nick-name");

        public static readonly Edn KwPhoneRedeemPhoneNumber =
            EdnHelper.ToKw("phone-redeem/phone-number");

        public static readonly Edn KwAddressId = EdnHelper.ToKw("address/id");
        public static readonly Edn KwAddressContactName = EdnHelper.ToKw("address/contact-name");
        public static readonly Edn KwAddressPhone = EdnHelper.ToKw("address/phone");
        public static readonly Edn KwAddressStreet = EdnHelper.ToKw("address/street");
        public static readonly Edn KwOpName = EdnHelper.ToKw("op/name");
        public static readonly Edn KwOpPull = EdnHelper.ToKw("op/pull");
        public static readonly Edn KwEntityId = EdnHelper.ToKw("entity/id");
        public static readonly Edn KwWechatAuthUrl = EdnHelper.ToKw("wechat/authorize-url");
        public static readonly Edn KwThirdKey = EdnHelper.ToKw("third/keys");
        public static readonly Edn KwOptionName = EdnHelper.ToKw("option/name");
    }
}
