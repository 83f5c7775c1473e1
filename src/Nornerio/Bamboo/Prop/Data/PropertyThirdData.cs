/*
 * Third-party prop data, holding only the wechat/authorize-url value.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertyThirdData
    {
        [CommField("wechat/authorize-url")] public string wechatAuthUrl;
    }
}
