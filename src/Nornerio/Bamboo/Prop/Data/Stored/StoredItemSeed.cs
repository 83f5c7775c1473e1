/*
 * Stored item seed with a name and id read from store/name and store/id, plus a Type exposed
 * through IStoredItem.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class StoredItemSeed : ALimitedItemSeed, IStoredItem, ILimitation
    {
        [CommField("store/name")] public string name;

        [CommField("store/id")] public string id;

        public string Name
        {
            get => name;
        }

        public string Id
        {
            get => id;
        }

        /// <summary>
        /// Type has no CommField, so parsing does not fill it from a key; ConvertStoredItemSeed
        /// copies it into RawType.
        /// </summary>
        public StoredItemType Type { get; set; }
    }
}
