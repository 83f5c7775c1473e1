using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// Prop status by keyword. unknow (0) is the default for a missing or unrecognized status.
    /// </summary>
    [Serializable]
    public enum PropertyStatus
    {
        unknow = 0,
        [CommField(Kw.NsPropStatus.Used)] used = 1,
        [CommField(Kw.NsPropStatus.Expired)] expired = 2,
        [CommField(Kw.NsPropStatus.Waiting)] waiting = 3,
        [CommField(Kw.NsPropStatus.Ok)] ok = 4,
        [CommField(Kw.NsPropStatus.Transferring)] transferring = 5,

        // In use has no keyword: it takes the next free value.
        USING = 6,

        // The same values under the names other callers use.
        USE_OVER = used,
        USED = used,
        Expired = expired,
        ToOwn = waiting,
        Owned = ok,
        UNUSED = ok,
    }
}
