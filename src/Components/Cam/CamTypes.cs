/*
 * Camera config: an aspect ratio paired with its Cinemachine virtual camera, plus named camera
 * presets.
 */
using System;

namespace Components.Cam
{
    [Serializable]
    public struct AspectRatioConfig
    {
        public float aspectRatio;
        public Cinemachine.CinemachineVirtualCamera camera;
    }

    [Serializable]
    public enum CameraPresetType
    {
        /// <summary>
        /// Null is 0, so an unset preset field holds Null rather than a real shot.
        /// </summary>
        Null = 0,
        RoomAvatarCloseup = 1,
        RoomAvatarSlope = 2,
        RoomAvatarWinCloseup = 3,
        RoomAvatarWinMidShot = 4,
        RoomGameReady = 5,
        RoomGameBalance = 6,
        RoomAvatarHonor = 7,
        Home3D = 8,
        Home3DAvatarCloseup = 9,
        RoomAvatarPreCloseup = 10,
        RoomSafeMainCamera = 11,
        RoomMainCamera = 12,
        HomeEnterRoom = 13,
        RoomGameReadyFarShot = 14,
    }
}
