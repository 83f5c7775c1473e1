// Stand-in for Cinemachine (Cinemachine.CinemachineBrain): the camera's brain; the live virtual camera is the
// enabled top-level one with the highest priority. Nothing moves the camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCameraBase live = null;
                foreach (var vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
                {
                    if (vcam.isActiveAndEnabled && vcam.ParentCamera == null && (live == null || vcam.Priority > live.Priority))
                    {
                        live = vcam;
                    }
                }
                return live;
            }
        }

        public bool IsLive(ICinemachineCamera vcam, bool dominantChildOnly = false)
        {
            var live = ActiveVirtualCamera;
            for (var cam = vcam; cam != null; cam = cam.ParentCamera)
            {
                if (cam == live)
                {
                    return true;
                }
                if (dominantChildOnly)
                {
                    break;
                }
            }
            return false;
        }
    }
}
