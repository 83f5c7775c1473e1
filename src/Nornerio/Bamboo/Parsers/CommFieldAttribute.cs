/*
 * Marks a field or property with the JSON key Parser reads it from, plus an optional fallback.
 * MappingMap assigns the fallback when the key is missing, null or fails to parse. On enum
 * members, the key is instead the name matched against incoming strings.
 */
using System;

#pragma warning disable 1591
namespace Nornerio.Bamboo.Parsers
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CommFieldAttribute : Attribute, IBindInfo
    {
        private readonly string _key;
        private readonly object _valueIfNotExist;

        public CommFieldAttribute(string key, object valueIfNotExist = null)
        {
            _key = key;
            _valueIfNotExist = valueIfNotExist;
        }

        public string GetBindName()
        {
            return _key;
        }

        public object GetDefaultValue()
        {
            return _valueIfNotExist;
        }
    }
}
