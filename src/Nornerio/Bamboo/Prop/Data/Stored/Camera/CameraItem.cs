/*
 * Camera item data. Parser fills the seed's two fields from the "camera/id" and "camera/type"
 * keys, each matched against enum bind names, and the item type wraps that seed.
 */
namespace Nornerio.Bamboo.Prop.Data.Stored.Camera
{
    using System.Diagnostics.CodeAnalysis;
    using Nornerio.Bamboo.Extensions.HelperExtension;
    using Nornerio.Bamboo.Parsers;

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class CameraItem : ALimitedItemFromSeed<CameraItemSeed>
    {
    }

    [System.Serializable]
    [ExcludeFromCodeCoverage]
    public class CameraItemSeed : ALimitedItemSeed
    {
        [CommField("camera/id")] public CameraId CameraId;
        [CommField("camera/type")] public CameraType CameraType;
    }
}
