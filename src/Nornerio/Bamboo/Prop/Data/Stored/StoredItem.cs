/*
 * Stored item whose behaviour comes entirely from AStoredItemFromSeed over StoredItemSeed.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public sealed class StoredItem : AStoredItemFromSeed<StoredItemSeed>
    {
    }
}
