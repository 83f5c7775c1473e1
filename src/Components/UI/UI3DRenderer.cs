using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    /// <summary>
    /// Shows a 3D object inside the UI: a camera of its own looks at runtimeTargetObj and renders
    /// into a texture that the RawImage on this object shows. With no target the image is hidden.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UI3DRenderer : MonoBehaviour
    {
        /// <summary>
        /// Where the camera stands relative to the target (in the target's space) and how it sees.
        /// </summary>
        [Serializable]
        public class CameraSettings
        {
            public Vector3 offset = new Vector3(0f, 0f, 2f);
            public bool orthographic;
            public float fieldOfView = 30f;
            public float orthographicSize = 1f;
            public float nearClipPlane = 0.01f;
            public float farClipPlane = 100f;
            public Color backgroundColor = new Color(0f, 0f, 0f, 0f);

            public void ApplyTo(Camera camera, Transform target)
            {
                camera.orthographic = orthographic;
                camera.fieldOfView = fieldOfView;
                camera.orthographicSize = orthographicSize;
                camera.nearClipPlane = nearClipPlane;
                camera.farClipPlane = farClipPlane;
                camera.clearFlags = CameraClearFlags.SolidColor;
                camera.backgroundColor = backgroundColor;
                if (target != null)
                {
                    camera.transform.position = target.TransformPoint(offset);
                    camera.transform.LookAt(target);
                }
            }
        }

        [SerializeField]
        private CameraSettings cameraSettings = new CameraSettings();

        /// <summary>
        /// The object shown; set at run time by the view that owns the 3D object.
        /// </summary>
        [NonSerialized]
        public Transform runtimeTargetObj;

        private Camera _camera;
        private RenderTexture _texture;
        private RawImage _image;

        private void Awake()
        {
            _image = GetComponent<RawImage>();
        }

        /// <summary>
        /// Runs after animation, so the camera frames this frame's pose.
        /// </summary>
        private void LateUpdate()
        {
            if (_image == null) _image = GetComponent<RawImage>();
            _image.enabled = runtimeTargetObj != null;
            if (runtimeTargetObj == null) return;

            if (_camera == null)
            {
                _camera = new GameObject("UI3DRendererCamera", typeof(Camera)).GetComponent<Camera>();
            }
            cameraSettings.ApplyTo(_camera, runtimeTargetObj);

            var rect = ((RectTransform)transform).rect;
            int width = Mathf.Max(1, (int)rect.width), height = Mathf.Max(1, (int)rect.height);
            if (_texture == null || _texture.width != width || _texture.height != height)
            {
                if (_texture != null) _texture.Release();
                _texture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
            }
            _camera.targetTexture = _texture;
            _image.texture = _texture;
        }

        private void OnDestroy()
        {
            if (_camera != null) Destroy(_camera.gameObject);
            if (_texture != null) _texture.Release();
        }
    }
}
