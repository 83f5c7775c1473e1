/*
 * Honor item and seed. Parser fills the seed's description from "store/description". Both types
 * report the honor store type through a fixed Type property instead of stored data.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored.Honor
{
    using System.Diagnostics.CodeAnalysis;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Parsers;

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class HonorItem : AStoredItemFromSeed<HonorItemSeed>
    {
        public StoredItemType Type => StoredItemType.honor;
    }

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class HonorItemSeed : StoredItemSeed
    {
        [CommField("store/description")] public string desc;

        public StoredItemType Type => StoredItemType.honor;
    }
}
