/*
 * Tags camera ids and types with Kw strings: CameraId has one member, 0; CameraType has None 0 and
 * Closeup 1.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored.Camera
{
    public enum CameraId
    {
        [CommField(Kw.NsCameraId.GameWaitOtherPlay)]
        GameWaitOtherPlay = 0,
    }
    
    public enum CameraType
    {
        [CommField(Kw.NsCameraType.None)]
        None = 0,
        [CommField(Kw.NsCameraType.Closeup)]
        Closeup = 1,
    }
}
