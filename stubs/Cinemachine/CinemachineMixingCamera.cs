// Stand-in for Cinemachine (Cinemachine.CinemachineMixingCamera): up to eight child virtual cameras with weights;
// its state is that of the heaviest live child (no blending of lenses or poses).
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineMixingCamera : CinemachineVirtualCameraBase
    {
        public const int MaxCameras = 8;

        public float m_Weight0 = 0.5f;
        public float m_Weight1 = 0.5f;
        public float m_Weight2 = 0.5f;
        public float m_Weight3 = 0.5f;
        public float m_Weight4 = 0.5f;
        public float m_Weight5 = 0.5f;
        public float m_Weight6 = 0.5f;
        public float m_Weight7 = 0.5f;

        Transform _lookAt, _follow;

        public override Transform LookAt
        {
            get => _lookAt;
            set => _lookAt = value;
        }

        public override Transform Follow
        {
            get => _follow;
            set => _follow = value;
        }

        public CinemachineVirtualCameraBase[] ChildCameras
        {
            get
            {
                var children = new List<CinemachineVirtualCameraBase>();
                for (int i = 0; i < transform.childCount && children.Count < MaxCameras; ++i)
                {
                    var child = transform.GetChild(i).GetComponent<CinemachineVirtualCameraBase>();
                    if (child != null)
                    {
                        children.Add(child);
                    }
                }
                return children.ToArray();
            }
        }

        public float GetWeight(int index)
        {
            switch (index)
            {
                case 0: return m_Weight0;
                case 1: return m_Weight1;
                case 2: return m_Weight2;
                case 3: return m_Weight3;
                case 4: return m_Weight4;
                case 5: return m_Weight5;
                case 6: return m_Weight6;
                case 7: return m_Weight7;
            }
            Debug.LogError("CinemachineMixingCamera: Invalid index: " + index);
            return 0;
        }

        public void SetWeight(int index, float w)
        {
            switch (index)
            {
                case 0: m_Weight0 = w; return;
                case 1: m_Weight1 = w; return;
                case 2: m_Weight2 = w; return;
                case 3: m_Weight3 = w; return;
                case 4: m_Weight4 = w; return;
                case 5: m_Weight5 = w; return;
                case 6: m_Weight6 = w; return;
                case 7: m_Weight7 = w; return;
            }
            Debug.LogError("CinemachineMixingCamera: Invalid index: " + index);
        }

        public float GetWeight(CinemachineVirtualCameraBase vcam)
        {
            int index = System.Array.IndexOf(ChildCameras, vcam);
            if (index >= 0)
            {
                return GetWeight(index);
            }
            Debug.LogError("CinemachineMixingCamera: Invalid child: " + (vcam != null ? vcam.Name : "(null)"));
            return 0;
        }

        public void SetWeight(CinemachineVirtualCameraBase vcam, float w)
        {
            int index = System.Array.IndexOf(ChildCameras, vcam);
            if (index >= 0)
            {
                SetWeight(index, w);
                return;
            }
            Debug.LogError("CinemachineMixingCamera: Invalid child: " + (vcam != null ? vcam.Name : "(null)"));
        }

        /// <summary>
        /// Cinemachine blends the states of all live children by weight, but this stub returns one
        /// child's state. Only a strictly greater weight replaces the current pick, so with weights
        /// 0.5 and 0.5 the first child wins. If no enabled child has a positive weight, the mixer's
        /// own transform and LensSettings.Default are used.
        /// </summary>
        public override CameraState State
        {
            get
            {
                var children = ChildCameras;
                CinemachineVirtualCameraBase heaviest = null;
                float most = 0;
                for (int i = 0; i < children.Length; ++i)
                {
                    if (children[i].isActiveAndEnabled && GetWeight(i) > most)
                    {
                        most = GetWeight(i);
                        heaviest = children[i];
                    }
                }
                if (heaviest != null)
                {
                    return heaviest.State;
                }
                return new CameraState
                {
                    Lens = LensSettings.Default,
                    RawPosition = transform.position,
                    RawOrientation = transform.rotation,
                };
            }
        }
    }
}
