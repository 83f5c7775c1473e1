/*
 * Treats two Property values as equal when their propId matches, and hashes propId alone so
 * equality and hashing agree; Instance is a shared comparer.
 */
using System.Collections.Generic;
using Nornerio.Bamboo.Prop.Data;

namespace Components.Prop.CustomComparers
{
    public class PropIdEqualityComparer : IEqualityComparer<Property>
    {
        public bool Equals(Property prop1, Property prop2)
        {
            return prop1.propId == prop2.propId;
        }

        public int GetHashCode(Property prop)
        {
            return prop.propId.GetHashCode();
        }

        public static PropIdEqualityComparer Instance = new PropIdEqualityComparer();
    }
}
