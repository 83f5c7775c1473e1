/*
 * Owner of a prop, holding only the user name, with a pull pattern that fetches just user/name.
 */
using System;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertyOwner
    {
        [CommField("user/name")] public string userName;

        public static Edn AllKeysToPull()
        {
            return EdnHelper.KwVector(new[] {"user/name"});
        }
    }
}
