/*
 * Holds a serialized list of camera preset entries, each linking a CameraPreset to a virtual
 * camera and an optional cameraman transform. CameraManager looks entries up with TryGetValue, and
 * CopyPresetCamera copies a preset camera's current lens and pose onto another virtual camera.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Components.Cam
{   
    public class CameraPresets : MonoBehaviour
    {
        [Serializable]
        public struct Item
        {
            public CameraPreset preset;
            /// <summary>
            /// modified by Manager
            /// </summary>
            public Cinemachine.CinemachineVirtualCameraBase camera;
            /// <summary>
            /// The camera needs cameraman?
            /// </summary>
            public Transform cameraman;
        }

        [SerializeField] Item[] cams;

        public bool TryGetValue(CameraPreset cameraType, out Item item)
        {
            // Linear search: when presets repeat, the first entry wins. A miss returns a default
            // item and false.
            var index = Array.FindIndex(cams, (i) => i.preset == cameraType);
            if (index < 0)
            {
                item = default;
                return false;
            }

            item = cams[index];
            return true;
        }

        public bool CopyPresetCamera(Cinemachine.CinemachineVirtualCamera target, CameraPreset sourcePreset)
        {
            if (!TryGetValue(sourcePreset, out Item item))
                return false;
            
            // Reads the camera's current evaluated state, so the copy matches where that camera is
            // right now.
            Cinemachine.CameraState state = item.camera.State;
            target.m_Lens = state.Lens;
            var targetTransform = target.transform;
            targetTransform.position = state.RawPosition;
            targetTransform.rotation = state.RawOrientation;

            return true;
        }
    }  
}
