/*
 * Puts prop types into slots indexed by their typeLevel, then compares two type arrays slot by
 * slot so they can be ordered level by level. The first slot that differs decides the result, and
 * a filled slot ranks before an empty one.
 */
using System.Linq;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Utils;
using UnityEngine;

namespace Components.Prop
{
    public static class ExtendPropType
    {
        public static PropType[] GetSortedTypes(this PropType[] types)
        {
            if (types == null)
            {
                return new PropType[0];
            }

            // Length is the highest typeLevel plus one, and Append(0) keeps Max from failing on an
            // empty array. Levels {2, 0} give length 3 with slot 1 left null, and a later type
            // with a repeated level overwrites the earlier one.
            var result = new PropType[types.Select(s => s.typeLevel).Append(0).Max() + 1];
            foreach (var type in types)
            {
                result[type.typeLevel] = type;
            }

            return result;
        }

        public static int CompareByPropTypes(PropType[] a, PropType[] b)
        {
            var aSorted = GetSortedTypes(a);
            var bSorted = GetSortedTypes(b);
            for (int i = 0, count = Mathf.Max(aSorted.Length, bSorted.Length); i < count; i++)
            {
                var valueA = aSorted.SafeGetWithDefault(i, null);
                var valueB = bSorted.SafeGetWithDefault(i, null);
                var v = ComparePropType(valueA, valueB);
                if (v != 0)
                    return v;
            }

            return 0;
        }

        static int ComparePropType(PropType a, PropType b)
        {
            // Both arguments come from the same slot and so share a typeLevel, which leaves
            // sortIdx and then the name to decide.
            if (b == null)
            {
                return a != null ? -1 : 0;
            }

            if (a == null)
            {
                return 1;
            }

            var result = a.typeLevel - b.typeLevel;
            if (result == 0)
            {
                // The operands are reversed, so the higher sortIdx sorts first.
                result = b.sortIdx - a.sortIdx;
            }

            if (result == 0)
            {
                result = string.CompareOrdinal(a.typeName, b.typeName);
            }

            return result;
        }
    }
}
