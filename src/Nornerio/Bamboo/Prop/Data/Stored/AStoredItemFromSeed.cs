/*
 * Adds stored-item identity to a seeded item: Name and Id come from the seed, while Type is set on
 * the item itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public abstract class AStoredItemFromSeed<T> : ALimitedItemFromSeed<T>, IStoredItem
        where T : IStoredItem, new()
    {
        /// <inheritdoc />
        public string Name => seed.Name;

        /// <inheritdoc />
        public string Id => seed.Id;

        /// <inheritdoc />
        public StoredItemType Type { get; set; }
    }
}
