// Stand-in for Cinemachine (Cinemachine.CinemachineVirtualCamera): a virtual camera whose state is its lens and
// its transform.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        public override Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        public override Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        /// <summary>
        /// Uses lens and transform only; Cinemachine returns the state its pipeline last computed.
        /// </summary>
        public override CameraState State => new CameraState
        {
            Lens = m_Lens,
            RawPosition = transform.position,
            RawOrientation = transform.rotation,
        };
    }
}
