/*
 * Records a red packet receiver's WeChat nickname, open id and head image URL. AllKeysToPull
 * generates the EDN pattern for these keys from the type's own fields, passing false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class RedPacketReceiver
    {
        [CommField("wechat/nickname")]
        public string wechatNickName;

        [CommField("wechat/open-id")]
        public string wechatOpenId;

        [CommField("wechat/head-image-url")]
        public string wechatHeadImageUrl;

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        [ExcludeFromCodeCoverage]
        public static Edn AllKeysToPull()
        {
            return EdnHelper.GeneratePullStr<RedPacketReceiver>(false);
        }
    }
}
