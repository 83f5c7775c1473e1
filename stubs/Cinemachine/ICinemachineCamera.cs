// Stand-in for Cinemachine (Cinemachine.ICinemachineCamera, CinemachineVirtualCameraBase): virtual cameras with a
// priority, targets and a state; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Cinemachine's interface also declares update and transition callbacks.
    /// </summary>
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        Transform LookAt { get; set; }
        Transform Follow { get; set; }
        CameraState State { get; }
        GameObject VirtualCameraGameObject { get; }
        bool IsValid { get; }
        ICinemachineCamera ParentCamera { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;

        public string Name => name;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
        public abstract CameraState State { get; }

        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public bool IsValid => this != null;

        public ICinemachineCamera ParentCamera
        {
            // Looks up the parent on each read; Cinemachine caches it during play.
            get
            {
                var parent = transform.parent;
                return parent == null ? null : parent.GetComponent<CinemachineVirtualCameraBase>();
            }
        }
    }
}
