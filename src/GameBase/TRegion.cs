/*
 * Player region response: element 1 is the region id and element 2 its name, in lists tagged with
 * this header.
 */
using System.Collections.Generic;

namespace GameBase
{
    [CommHeader("<sh_Player_Region>")]
    public struct TRegion : IResponse
    {
        public string regionID;
        public string regionName;

        public void reset()
        {
            regionID = "";
            regionName = "";
        }

        public void Parse(List<string> strList, long ticks)
        {
            regionID = strList[1];
            regionName = strList[2];
        }
    }
}
