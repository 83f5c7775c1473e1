/*
 * Keeps one scene camera manager that picks which Cinemachine camera drives the main camera. The
 * main view is a mixing camera whose child weights come from the screen aspect ratio. They are set
 * once when the camera is first read, and on PC or in the editor on every frame as well. Cameras
 * are switched by priority. FreeLook lowers the current camera to 0 and raises the new one to 10,
 * which lets the camera brain choose it. Named shots are looked up through CameraPresets. Code
 * that runs before the manager exists can queue work with InvokeUntilCreate, and that work runs
 * during Awake.
 */
using System;
using System.Collections.Generic;
using Cheers;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Components.Cam
{
    public class CameraManager : SingletonSceneMonoBehaviour<CameraManager>
    {
        /// <summary>
        /// Static, so actions queued before any instance exists survive until Awake empties the
        /// queue.
        /// </summary>
        static Queue<Action<CameraManager>> waitForCreate = new Queue<Action<CameraManager>>();

        [SerializeField] private Camera uiCam;
        [SerializeField] private Camera mainCam;
        private Camera currentMain;
        private ICinemachineCamera currentMainCine;
        private Cinemachine.CinemachineBrain mainCamCineBrain;
        
        [Header("横纵比适配,配置需从大到小排列")]
        [SerializeField] private Cinemachine.CinemachineMixingCamera mainMixAdapter = null;
        [SerializeField] private AspectRatioConfig[] adapterConfigs = null;
        
        [Header("摇移")]
        [SerializeField] private Cinemachine.CinemachineVirtualCamera mainVirtualShadow = null;

        [SerializeField] private CameraPresets presets = null;

        public static Camera main
        {
            get
            {
                // Falls back to Unity's tagged main camera when no manager exists in the scene.
                if (HasInstance)
                {
                    return CurrentInstance.CurrentMainCamera;
                }

                return Camera.main;
            }
        }

        public Camera CurrentMainCamera
        {
            get
            {
                // Lazy set-up: the first read binds the serialized main camera and mixing camera
                // and applies the aspect-ratio weights once.
                if (currentMain == null)
                {
                    currentMain = this.mainCam;
                    currentMainCine = this.mainMixAdapter;
                    AdaptMainMix();
                }

                return currentMain;
            }
        }

        public CameraPreset CurrentCameraPreset { get; private set; }

        public Camera UICamera => uiCam;

        /// <summary>
        /// The action runs at once if an instance exists. Otherwise it waits in the static queue
        /// until the next Awake.
        /// </summary>
        public static void InvokeUntilCreate(Action<CameraManager> actionWhenHasInstance)
        {
            if (instance != null)
            {
                actionWhenHasInstance(instance);
            }
            else
            {
                waitForCreate.Enqueue(actionWhenHasInstance);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // 需要显式地触发惰性初始化 
            var _ = CurrentMainCamera;
            // ResetLook calls FreeLook, which changes currentMainCine.Priority. The lazy read just
            // above must have set that field first, or the call would hit null.
            this.ResetLook();
            while (waitForCreate.Count > 0)
            {
                var action = waitForCreate.Dequeue();
                // Each queued action is guarded on its own, so one that throws is logged and the
                // rest still run.
                try
                {
                    action(this);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogException(e);
                }
            }

            this.mainCamCineBrain = mainCam.GetComponent<Cinemachine.CinemachineBrain>();
        }

        public bool isMainCameraFocusDesk()
        {
            // True while the mixing camera is a live camera of the brain. This reads the brain, so
            // it depends on Awake having run.
            bool isFocusDest = this.mainCamCineBrain.IsLive(this.mainMixAdapter, false);
            return isFocusDest;
        }
        
        void Update()
        {
            // 根据横纵比自动为 CameraManager.main 选择合适的镜头和位置
            if (FeatureConfig.IsPC || FeatureConfig.IsInEditor)
            {
                // Re-applied each frame here so the weights follow changes to the window size.
                this.AdaptMainMix();
            }
        }

        public Cinemachine.LensSettings MainMixAdapterLens => this.mainMixAdapter.State.Lens;

        /// <summary>
        /// adapterConfigs must be ordered from the largest ratio to the smallest. The first config
        /// whose ratio is at or below the screen ratio is chosen. It is blended with the one before
        /// it, and every other config gets weight 0. With configs 2.0, 1.5, 1.2 and a screen of
        /// 1.8, the 1.5 camera gets 0.4 and the 2.0 camera gets 0.6. A screen wider than the first
        /// config puts the first at 1. A screen narrower than the last config puts the last at 1.
        /// </summary>
        private void AdaptMainMix()
        {
            float aspectRatio = (float)(Screen.width) / (float)(Screen.height);
            int i = -1;
            int n = this.adapterConfigs.Length;
            int m = mainMixAdapter.ChildCameras.Length;

            for (int j = 0; j < n; j++)
            {
                var config = this.adapterConfigs[j];
                float w = 0.0f; // 当前配置的权重
                if (i < 0)
                {
                    if (aspectRatio >= config.aspectRatio)
                    {
                        i = j;
                        if (j == 0)
                        {
                            w = 1;
                        }
                        else
                        {
                            var prevConfig = this.adapterConfigs[j - 1];
                            w = this.Cal(aspectRatio, prevConfig.aspectRatio, config.aspectRatio);
                            // This overwrites the 0 that the previous iteration wrote for that
                            // camera.
                            mainMixAdapter.SetWeight(prevConfig.camera, 1 - w); // 设置（插值）上一个配置的权重
                        }
                    }else if (j == n - 1)
                    {
                        w = 1;
                    }
                }
                mainMixAdapter.SetWeight(config.camera, w); // 设置（插值）当前配置的权重
            }
        }

        /// <summary>
        /// Returns (wph - v0) / (v1 - v0): 0 when the screen ratio equals the previous config's
        /// ratio and 1 when it equals the current one. Example: wph 1.8, v0 2.0, v1 1.5 gives 0.4.
        /// </summary>
        private float Cal(float wph, float v0, float v1)
        {
            // When the two ratios are less than 0.001 apart, or v0 is the smaller one, the raw
            // ratio is returned instead of a fraction.
            if (v0 - v1 < 0.001f)
            {
                return wph;
            }
            float k = 1 / (v1 - v0);
            float b = -k * v0;
            return k * wph + b;
        }
        
        void CopyMainMixAdapterLens(ICinemachineCamera cam)
        {
            // Only plain virtual cameras receive the lens. Other camera kinds are left as they
            // are.
            if (cam is Cinemachine.CinemachineVirtualCamera virCam)
            {
                virCam.m_Lens = this.mainMixAdapter.State.Lens;
            }
        }
        
        /// <summary>
        /// Makes cam the live shot. Any camera raised to 10 by an earlier call is dropped to 0
        /// first, so only one camera switched here holds the high priority.
        /// </summary>
        public void FreeLook(ICinemachineCamera cam, CameraPreset cameraPreset, bool useMainState = false)
        {
            if (useMainState)
            {
                this.CopyMainMixAdapterLens(cam);
            }
            currentMainCine.Priority = 0;
            currentMainCine = cam;
            currentMainCine.Priority = 10;
            CurrentCameraPreset = cameraPreset;
        }

        /// <summary>
        /// An unknown preset returns without switching, and CurrentCameraPreset stays the same.
        /// </summary>
        public void FreeLook(CameraPreset camPreset, bool useMainState = false, Transform cameraman = null)
        {
            var success = presets.TryGetValue(camPreset, out CameraPresets.Item item);
            if (!success)
                return;
            FreeLook(item.camera, camPreset, useMainState);

            // A preset rig with a cameraman is moved to the given transform's pose, or back to the
            // origin when none is given.
            if (item.cameraman != null)
            {
                if (cameraman != null)
                {
                    item.cameraman.position = cameraman.position;
                    item.cameraman.rotation = cameraman.rotation;
                }
                else
                {
                    item.cameraman.position = Vector3.zero;
                    item.cameraman.rotation = Quaternion.identity;
                }
            }
        }

        /// <summary>
        /// Copies the mixing camera's current lens and raw pose onto the shadow camera. It then
        /// makes that camera live and returns it, so the caller can move it from exactly the
        /// current view.
        /// </summary>
        public Cinemachine.CinemachineVirtualCamera SwitchToShadowCamera(CameraPreset cameraPreset)
        {
            this.CopyCamera(mainVirtualShadow, mainMixAdapter);
            // Follow and LookAt targets are cleared so the copied pose is kept and not driven by
            // targets.
            mainVirtualShadow.LookAt = null;
            mainVirtualShadow.Follow = null;
            FreeLook(mainVirtualShadow, cameraPreset);
            return mainVirtualShadow;
        }

        void CopyCamera(Cinemachine.CinemachineVirtualCamera target, ICinemachineCamera source)
        {
            Cinemachine.CameraState state = source.State;
            target.m_Lens = state.Lens;
            var targetTransform = target.transform;
            targetTransform.position = state.RawPosition;
            targetTransform.rotation = state.RawOrientation;
        }

        public bool CopyPresetCamera(Cinemachine.CinemachineVirtualCamera cam, CameraPreset camPreset)
        {
            return this.presets.CopyPresetCamera(cam, camPreset);
        }

        [ClickMe]
        public void ResetLook()
        {
            FreeLook(mainMixAdapter, CameraPresetHelper.RoomMainCamera);
        }
    }

    /// <summary>
    /// Identifies a camera shot by its type plus a sub-index, such as a seat angle. Two presets are
    /// equal only when both fields match.
    /// </summary>
    [Serializable]
    public struct CameraPreset : IEquatable<CameraPreset>
    {
        public CameraPresetType type;

        [FormerlySerializedAs("index")]
        public int subType;

        public CameraPreset(CameraPresetType type, int subType=0)
        {
            this.type = type;
            this.subType = subType;
        }

        public override bool Equals(object obj)
        {
            return obj is CameraPreset preset && Equals(preset);
        }

        public bool Equals(CameraPreset other)
        {
            return type == other.type && subType == other.subType;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Formats as type-subType, for example Home3D-0.
            return $"{type}-{subType}";
        }

        public static bool operator ==(CameraPreset preset1, CameraPreset preset2)
        {
            return preset1.Equals(preset2);
        }

        public static bool operator !=(CameraPreset preset1, CameraPreset preset2)
        {
            return !(preset1 == preset2);
        }
    }
    
    public static class CameraPresetHelper
    {
        /// <summary>
        /// The per-seat presets store TableUtils.ViewSeatToAngleIdx(viewSeat) as the subType. The
        /// fixed presets use subType 0.
        /// </summary>
        public static CameraPreset RoomAvatarSlope(int viewSeat) => new CameraPreset(CameraPresetType.RoomAvatarSlope, TableUtils.ViewSeatToAngleIdx(viewSeat));
        public static CameraPreset RoomAvatarCloseup(int viewSeat) => new CameraPreset(CameraPresetType.RoomAvatarCloseup, TableUtils.ViewSeatToAngleIdx(viewSeat));
        public static CameraPreset RoomAvatarPreCloseup(int viewSeat) => new CameraPreset(CameraPresetType.RoomAvatarPreCloseup, TableUtils.ViewSeatToAngleIdx(viewSeat));
        public static CameraPreset RoomAvatarWinCloseup = new CameraPreset(CameraPresetType.RoomAvatarWinCloseup);
        public static CameraPreset RoomAvatarWinMidShot = new CameraPreset(CameraPresetType.RoomAvatarWinMidShot);
        public static CameraPreset RoomGameReady = new CameraPreset(CameraPresetType.RoomGameReady);
        public static CameraPreset RoomGameReadyFarShot = new CameraPreset(CameraPresetType.RoomGameReadyFarShot);
        public static CameraPreset RoomGameBalance = new CameraPreset(CameraPresetType.RoomGameBalance);
        public static CameraPreset RoomAvatarHonor = new CameraPreset(CameraPresetType.RoomAvatarHonor);
        public static CameraPreset Home3D = new CameraPreset(CameraPresetType.Home3D);
        public static CameraPreset Home3DAvatarCloseup = new CameraPreset(CameraPresetType.Home3DAvatarCloseup);
        public static CameraPreset HomeEnterRoom = new CameraPreset(CameraPresetType.HomeEnterRoom);
        public static readonly CameraPreset RoomMainCamera = new CameraPreset(CameraPresetType.RoomMainCamera);
    }
}
