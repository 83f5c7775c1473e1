/*
 * Holds level progress records. UserLevel gives one level, its total experience, the experience
 * within that level and the experience needed to upgrade. UserLevels groups one such record under
 * the all key and one under each short key.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public sealed class UserLevel
    {
        [CommField("level/value")] public int Level;

        [CommField("level/total-exp")] public long ExpTotal;
        [CommField("level/exp-in-this-level")] public long ExpInThisLevel;

        [CommField("level/exp-need-by-upgrade")]
        public long ExpNeedForUpgrade;
    }

    /// <summary>
    /// These keys have no namespace prefix, unlike the other CommField keys in these types.
    /// </summary>
    [Serializable]
    public sealed class UserLevels
    {
        [CommField("all")] public UserLevel All;
        [CommField("phz")] public UserLevel PHZ;
        [CommField("hgw")] public UserLevel HGW;
        [CommField("byzp")] public UserLevel BYZP;
        [CommField("csmj")] public UserLevel CSMJ;
        [CommField("ncmj")] public UserLevel NCMJ;
        [CommField("mitedex")] public UserLevel MITEDEX;
        [CommField("hzzzmj")] public UserLevel HZZZMJ;
        [CommField("pdk")] public UserLevel PDK;
        [CommField("pdk15")] public UserLevel PDK15;
        [CommField("sreqw")] public UserLevel SREQW;
        [CommField("sdh")] public UserLevel SDH;
        [CommField("edh")] public UserLevel EDH;
        [CommField("eqw")] public UserLevel EQW;
        [CommField("ncgz")] public UserLevel NCGZ;
        [CommField("situan")] public UserLevel SITUAN;
        [CommField("ddz")] public UserLevel DDZ;
    }
}
