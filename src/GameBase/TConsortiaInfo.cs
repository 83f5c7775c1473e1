/*
 * Club info response with name, level and prestige, parsed from a list tagged with this header;
 * Valid is true once a name is set.
 */
using System;
using System.Collections.Generic;
using GameBase.EngineImport;

namespace GameBase
{
    //俱乐部信息.

    [CommHeader("<sh_Consortia_Info>")]
    public struct TConsortiaInfo : IResponse
    {
        public string Name;
        public int Level;

        public long Prestige;

        public void reset()
        {
            Name = "";
            Level = 0;
            Prestige = 0;
        }

        public bool Valid()
        {
            return !String.IsNullOrEmpty(Name);
        }

        public void Parse(List<string> strList, long ticks)
        {
            // Reading starts at index 2, so element 1 is skipped; a non-numeric level or prestige
            // makes Parse throw.
            Name = strList[2];
            Level = int.Parse(strList[3]);
            Prestige = long.Parse(strList[4]);
        }
    }
}
