/*
 * Renders a 3D avatar into a texture for portrait display. The avatar is spawned lazily at
 * avatarPosition and kept across scene loads. Each Show refreshes the avatar from the player's
 * data, points a dedicated camera at the chosen point of interest, and hands the camera's render
 * texture to a view handler, which may be a mesh or a raw image. CameraWithRenderTexture owns the
 * camera and texture and reuses them across calls.
 */
using Cheers;
using UnityEngine;

namespace Components.Portrait
{
    public class AvatarPortrait : MonoBehaviour
    {
        [SerializeField]
        private Components.Avatar.AvatarPlayer avatarWithLightPrefab;

        /// <summary>
        /// The default of (1000, 1000, 1000) places the avatar well away from the scene origin.
        /// </summary>
        [SerializeField]
        private Vector3 avatarPosition = Vector3.one * 1000.0f;

        [SerializeField]
        private RenderTextureViewHandler renderTextureView;

        [SerializeField]
        private Components.Avatar.AvatarPoi.Interest followPoi = Components.Avatar.AvatarPoi.Interest.BodyRoot;

        [SerializeField]
        private Components.UI.UI3DRenderer.CameraSettings cameraSettings;

        Components.Avatar.AvatarPlayer _avatarWithLight;

        private readonly CameraWithRenderTexture _camera = new CameraWithRenderTexture();

        /// <summary>
        /// Created on first access; later accesses return the same instance.
        /// </summary>
        Components.Avatar.AvatarPlayer Avatar
        {
            get
            {
                if (_avatarWithLight == null)
                {
                    _avatarWithLight = Instantiate(avatarWithLightPrefab, avatarPosition, Quaternion.identity);
                    var onSpawnCompleteEvent = _avatarWithLight.OnSpawnComplete;
                    // Clears the runtime listeners before adding its own, so the spawn event
                    // carries only this handler among them.
                    onSpawnCompleteEvent.RemoveAllListeners();
                    onSpawnCompleteEvent.AddListener((_, chr, __) =>
                    {
                        var render = chr.GetComponent<SkinnedMeshRenderer>();
                        // Disables light probes on the spawned character's skinned mesh renderer.
                        render.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                    });

                    // The avatar survives scene loads.
                    DontDestroyOnLoad(_avatarWithLight);
                }
                return _avatarWithLight;
            }
        }

        public void Show(Nornerio.Bamboo.Prop.Data.UserPropInfo info)
        {
            Avatar.gameObject.SetActive(true);
            Avatar.Refresh(info);
            RefreshCameraAndRender();
        }

        private void RefreshCameraAndRender()
        {
            // The texture size comes from the view handler, so the camera's texture is rebuilt
            // only when that size changes.
            _camera.Init(Avatar.poi[followPoi], cameraSettings, renderTextureView.GetRenderTextureSize());
            renderTextureView.SetEnable(true);
            renderTextureView.SetRenderTexture(_camera.RenderTexture);
        }

        /// <summary>
        /// Hides the avatar and the view; the camera and texture are kept for the next Show.
        /// </summary>
        [ClickMe]
        public void Stop()
        {
            Avatar.gameObject.SetActive(false);
            renderTextureView.SetEnable(false);
        }

        [ClickMe]
        private void TestShow()
        {
            Show(new Nornerio.Bamboo.Prop.Data.UserPropInfo());
        }
        [SerializeField]
        private bool testRuntimeFollow;
        /// <summary>
        /// With testRuntimeFollow set, the camera and texture are refreshed every frame so the
        /// camera follows the avatar.
        /// </summary>
        private void Update()
        {
            if (testRuntimeFollow)
            {
                RefreshCameraAndRender();
            }
        }
    }

    /// <summary>
    /// Holds one camera and one render texture. Init reapplies the camera settings and target each
    /// time, and recreates the texture only when its size changes.
    /// </summary>
    public class CameraWithRenderTexture
    {
        public RenderTexture RenderTexture { get; private set; }
        public Camera RenderCamera { get; private set; }
        public void Init(Transform target, Components.UI.UI3DRenderer.CameraSettings settings, Vector2Int renderTextureSize)
        {
            var cam = InitCamera(target, settings);
            var rt = InitRenderTexture(renderTextureSize);
            cam.targetTexture = rt;
        }
        Camera InitCamera(Transform target, Components.UI.UI3DRenderer.CameraSettings settings)
        {
            if (RenderCamera == null)
            {
                var camGo = new GameObject("CameraWithRenderTexture", typeof(Camera));
                RenderCamera = camGo.GetComponent<Camera>();
            }

            settings.ApplyTo(RenderCamera, target);
            return RenderCamera;
        }
        /// <summary>
        /// For example, an existing 512x512 texture asked for 256x256 is released and replaced,
        /// while an equal size reuses it. New textures use a 16-bit depth buffer and ARGB32 color.
        /// </summary>
        RenderTexture InitRenderTexture(Vector2Int size)
        {
            if (RenderTexture != null)
            {
                if (RenderTexture.width == size.x && RenderTexture.height == size.y)
                {
                    return RenderTexture;
                }
                else
                {
                    RenderTexture.Release();
                }
            }

            RenderTexture = new RenderTexture(size.x, size.y, 16, RenderTextureFormat.ARGB32);
            return RenderTexture;
        }
    }
}
