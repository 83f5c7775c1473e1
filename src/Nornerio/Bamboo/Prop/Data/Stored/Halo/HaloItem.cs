/*
 * Halo item and seed. Parser fills the seed's level and description from "appearance/level" and
 * "store/description". Both types report the halo store type through a fixed Type property instead
 * of stored data.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored.Halo
{
    using System.Diagnostics.CodeAnalysis;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Parsers;

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class HaloItem : AStoredItemFromSeed<HaloItemSeed>
    {
        public StoredItemType Type => StoredItemType.halo;
    }

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class HaloItemSeed : StoredItemSeed
    {
        [CommField("appearance/level")] public long AppearanceLevel;
        [CommField("store/description")] public string desc;

        public StoredItemType Type => StoredItemType.halo;
    }
}
