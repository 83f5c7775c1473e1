/*
 * Runs the startup loading screen. Awake shows the app version and frames the 3D home camera,
 * OnEnable prepares iOS haptics, and Start runs the privacy-policy check, whose callback starts
 * JumpToMainScene. That coroutine first runs PreloadResources, a fixed series of LoadStep calls;
 * each call sets the progress bar and status text, waits a frame and then runs one init action. It
 * then loads the server scene. Progress climbs from 0 to 85 while preloading and from 85 to 100
 * while the scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameBase;
using UnityEngine.UI;
using Common.UI;
using Nornerio.Bamboo;
using Components;
using Components.Cam;
using Common;
using MoreMountains.NiceVibrations;
using UniReport = Nornerio.Bamboo.UniReport;

namespace Common
{
    public class ApplicationEntryScenes : MonoBehaviour
    {
        [SerializeField] private ProgressBar loadingProgress;
        [SerializeField] private Text loadingStatus;
        [SerializeField] private Text versionTxt;

        private void Awake()
        {
            if (this.versionTxt != null)
            {
                this.versionTxt.text = "版本号：" + Configs.AppVersion;
            }

            InitCameraManager();
        }

        private void OnEnable()
        {
            // 提前初始化震动设备，会减少背景音乐的突兀感
            MMVibrationManager.iOSInitializeHaptics();
        }

        private void Start()
        {
            InitPrivacyPolicy();
        }

        private void InitCameraManager()
        {
            if (CameraManager.HasInstance)
            {
                // Registration happens here only when the helper is present and its IsAutoRegister
                // flag is off.
                var modelViewRegHelper = CameraManager.CurrentInstance.GetComponent<ModelingViewRegHelper>();
                if (modelViewRegHelper != null && !modelViewRegHelper.IsAutoRegister)
                {
                    modelViewRegHelper.Register();
                }
                CameraManager.CurrentInstance.FreeLook(CameraPresetHelper.Home3D, false);
            }
        }

        private void InitPrivacyPolicy()
        {
            try
            {
                var privacyPolicyCtrl = new Components.PrivacyPolicy.Script.PrivacyPolicyCtrl();
                // The scene jump starts only when the privacy comparison invokes this callback; if
                // construction or the call throws, the catch reports the error and jumps anyway.
                privacyPolicyCtrl.HandlePrivacyCompare(() =>
                {
                    StartCoroutine(JumpToMainScene());
                });
            }
            catch (Exception e)
            {
                App.uniReport.Log($"init privacy error: {e.Message}", UniReport.Severity.Error);
                StartCoroutine(JumpToMainScene());
            }
        }

        /// <summary>
        /// Used with yield return so the caller waits one frame after the status text changes,
        /// letting it render before blocking work runs.
        /// </summary>
        private IEnumerator SetStatus(string status)
        {
            loadingStatus.text = status;
            yield return null;
        }

        private void SetProgress(int progress)
        {
            loadingProgress.Progress = progress;
        }

        private IEnumerator PreloadResources()
        {
            // req is assigned inside the LoadStep lambda; Unity runs the nested LoadStep
            // enumerator to completion before the while loop below reads req.
            IEnumerator req = null;
            yield return LoadStep(() => req = AppController.CreateInstanceAsync(), "加载全局控制器", 0, false);
            var waitStep = 0.2f;
            // The async enumerator is stepped by hand, once every 0.2 s, and its Current is read
            // as a 0–1 fraction mapped onto 0–15; for example 0.5 gives progress 7.
            while (req.MoveNext())
            {
                SetProgress((int)(15 * (float)req.Current));
                yield return new WaitForSeconds(waitStep);
            }
            yield return LoadStep(() => { var instance = SceneLoader.Instance; }, "加载场景控制器", 15, false);

            yield return LoadStep(() => App.Init(), "初始化子模块", 25, false);

            // On Windows, startup parameters carrying user info log that user in, send a launch
            // event and open any hyperlink they hold; allowFail with no callback means an
            // exception here is swallowed and loading continues.
            yield return LoadStep(() =>
            {
                var archive = App.gameArchive;
                if (FeatureConfig.IsWindows)
                {
                    var sp = Components.ProcessComm.StartupParameter.ParseString(Components.ProcessComm.StartupParameter.GetRawStartupParameter());
                    if (sp.HasUserInfo())
                    {
                        archive.onLogined(GameBase.TLoginInfo.BuildWithPwd(sp.username, sp.password));
                        GAImportBase.NewDesignEvent("3DHJD", "AppEntry:LaunchFrom:2DHJD");

                        var hl = sp.GetHyperlink();
                        if (hl != null)
                        {
                            App.openerHub.OpenAsync(hl);
                        }
                    }
                }
            }, "加载公共存档", 30, true);
            // If building either player archive throws, its Rebuild is called instead and loading
            // continues.
            yield return LoadStep(() =>
            {
                PlayerArchiveHelper.instance();
            }, "加载玩家存档1", 35, true, (err) =>
            {
                PlayerArchiveHelper.Rebuild();
            });
            yield return LoadStep(() =>
            {
                PlayerArchiveMgr.instance();
            }, "加载玩家存档2", 40, true, (err) =>
            {
                PlayerArchiveMgr.Rebuild();
            });

            yield return LoadStep(() =>
            {
                GameConfig.Instance();
            }, "加载游戏配置", 45, false);

            yield return LoadStep(() =>
            {
                req = PopupConfig.LoadAsync("GlobalPopup");
            }, "预加载全局资源", 50, false);
            // req is reused for the popup preload, whose fraction maps onto 50–80; 0.25 gives 57.
            while (req.MoveNext())
            {
                SetProgress((int)(50 + 30 * (float)req.Current));
                yield return new WaitForSeconds(waitStep);
            }

            yield return LoadStep(() =>
            {
                if (string.IsNullOrEmpty(AppController.GameSign))
                {
                    AppController.Instance.InitGameSign();
                }
            }, "初始化游戏", 80, false);

            // The script runtime, and its REPL in debug builds or when the REPL config flag is
            // set, are optional: failures are logged and reported, and loading carries on at 83.
            if (FeatureConfig.CanRunClojure)
            {
                yield return LoadStep(() =>
                {
                    Components.Clojure.ClojureHelper.InitRuntime();
                }, "加载脚本运行时", 83, true, (err) =>
                {
                    Debug.LogError($"init clojure runtime error: {err.Message}\n{err.StackTrace}");
                    App.uniReport.Log($"init clojure runtime error: {err.Message}\n{err.StackTrace}", UniReport.Severity.Error);
                });

                if (Debug.isDebugBuild || Configs.g_IsOpenRepl)
                {
                    yield return LoadStep(() =>
                    {
                        Components.Clojure.ClojureHelper.StartREPL();
                    }, "开启脚本REPL", 83, true, (err) =>
                    {
                        Debug.LogError($"init clojure repl error: {err.Message}\n{err.StackTrace}");
                        App.uniReport.Log($"init clojure repl error: {err.Message}\n{err.StackTrace}", UniReport.Severity.Error);
                    });
                }
            }

            yield return null;

            // TryInvoke with no callback means a failure in this analytics event cannot stop the
            // jump to the server scene.
            TryInvoke(() =>
            {
                GAImportBase.NewDesignEvent("3DHJD", $"Graphics:SupportInstancing:{FeatureConfig.IsSupportGPUInstancing().ToString()}");
            });
        }

        private IEnumerator JumpToMainScene()
        {
            // startTime is taken before preloading, so the reported loading time covers both
            // preloading and scene loading.
            var startTime = System.DateTime.Now;
            yield return PreloadResources();

            SetProgress(85);
            yield return SetStatus("加载场景资源");
            var asy = AppController.Instance.LoadServerScene(true);
            asy.completed += (obj) =>
            {
                var useTime = System.DateTime.Now - startTime;
                GAImportBase.NewDesignEvent("3DHJD", "App:LoadingTime", (float)useTime.TotalSeconds);
            };

            // Scene load progress maps onto 85–100 and is polled every 0.2 s; asy.progress 0.6
            // gives 94.
            while (!asy.isDone)
            {
                SetProgress((int)(85 + 15 * asy.progress));
                yield return new WaitForSeconds(0.2f);
            }
            yield return null;
        }

        /// <summary>
        /// With allowFail false the action runs directly, so an exception leaves this coroutine and
        /// the loading coroutines around it; with allowFail true the exception goes to failCallback
        /// instead.
        /// </summary>
        private IEnumerator LoadStep(Action t, string tip, int progress, bool allowFail = false, Action<Exception> failCallback = null)
        {
            SetProgress(progress);
            yield return SetStatus(tip);
            if (!allowFail)
            {
                t?.Invoke();
            }
            else
            {
                TryInvoke(t, failCallback);
            }
        }

        /// <summary>
        /// succCallback runs through a nested TryInvoke that has no fail handler, so its exceptions
        /// are swallowed; failCallback only sees exceptions from work.
        /// </summary>
        private void TryInvoke(Action work, Action<Exception> failCallback = null, Action succCallback = null)
        {
            try
            {
                work?.Invoke();
                if (succCallback != null)
                {
                    TryInvoke(succCallback);
                }
            }
            catch (Exception e)
            {
                failCallback?.Invoke(e);
            }
        }
    }
}
