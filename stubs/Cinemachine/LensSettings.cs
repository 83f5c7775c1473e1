// Stand-in for Cinemachine (Cinemachine.LensSettings, CameraState): a camera's lens and its raw position and
// orientation, held as set.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings(40f, 10f, 0.1f, 5000f, 0f);

        public LensSettings(float fieldOfView, float orthographicSize, float nearClipPlane, float farClipPlane, float dutch)
        {
            FieldOfView = fieldOfView;
            OrthographicSize = orthographicSize;
            NearClipPlane = nearClipPlane;
            FarClipPlane = farClipPlane;
            Dutch = dutch;
        }

        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;
    }

    public struct CameraState
    {
        public LensSettings Lens;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;

        /// <summary>
        /// Cinemachine adds PositionCorrection; this stub does not.
        /// </summary>
        public Vector3 FinalPosition => RawPosition;
        /// <summary>
        /// Cinemachine also applies OrientationCorrection and Lens.Dutch; this does neither.
        /// </summary>
        public Quaternion FinalOrientation => RawOrientation;
    }
}
