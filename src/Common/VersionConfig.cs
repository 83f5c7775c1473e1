/*
 * Parses dotted version strings into three integers, packs them into one comparable int and prints
 * them back, with implicit conversion both to and from string.
 */
using System;
using UnityEngine;
using Cv = Common.VersionConfig;

namespace Common
{
    public struct VersionConfig
    { 
        public int x;
        public int y;
        public int z;

        /// <summary>
        /// Missing parts become 0, so "2.5" gives 2, 5, 0; int.Parse throws on a non-numeric part.
        /// </summary>
        public VersionConfig(string str)
        {
            var arr = str.Split('.');
            z = (arr.Length > 2) ? int.Parse(arr[2]) : 0;
            y = (arr.Length > 1) ? int.Parse(arr[1]) : 0;
            x = int.Parse(arr[0]);
        }
        public int ToInt()
        {
            // "1.2.3" packs to (1*1000+2)*1000+3 = 1002003; the ordering holds only while y and z
            // stay below 1000.
            return (this.x * 1000 + this.y) * 1000 + this.z;
        }
        public override string ToString()
        {
            // A zero patch is dropped, so "1.2.0" prints as "1.2".
            return this.z == 0 ?
              String.Format("{0}.{1}", this.x, this.y) :
              String.Format("{0}.{1}.{2}", this.x, this.y, this.z);
        }

        public static implicit operator Cv(string str) { return new Cv(str); }
        public static implicit operator string(Cv version) { return version.ToString(); }
    }
}
