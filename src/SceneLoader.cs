/*
 * Lazily built singleton that maps scene types and build indices to the entries of a ScenesConfig
 * resource and drives scene switches. Load unloads the current scene and its sub-scenes, then
 * loads the new scene and its sub-scenes through SceneAdditiveLoader; a coroutine on AppController
 * waits until the main scene and each sub-scene report loaded before emitting OnSceneLoadFinish.
 * The isLoading flag blocks overlapping switches, and a request made meanwhile waits for the next
 * finish event. OnSceneUnload and OnSceneLoad fire synchronously inside Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components;
using Components.SceneHelper;
using Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

public class SceneLoader {
  private static SceneLoader m_instance;
  public static SceneLoader Instance {
    get {
      if(m_instance == null) {
        // The first access loads the asset from Resources and builds both lookup tables.
        m_instance = new SceneLoader(Resources.Load<ScenesConfig>("ScenesConfig"));
      }

      return m_instance;
    }
  }

  private const string TAG = "#SceneLoader# ";

  /// <summary>
  /// Groups entries by scene type; several entries for one type are told apart by game type.
  /// </summary>
  private Dictionary<SceneType, List<SceneConfig>> scenes = new();

  private GlobalSceneConfig[] globalScenes;

  /// <summary>
  /// One table shared by normal and global scenes, so Dictionary.Add throws if two entries share a
  /// build index.
  /// </summary>
  private Dictionary<int, ISceneConfig> cfgsByBuildIdx = new Dictionary<int, ISceneConfig>();

  #region SceneConfigs

  private ISceneConfig _lastScene;

  private ISceneConfig _nowScene;
  #endregion

  private UniRx.ISubject<SceneType> m_onSceneUnloadSubject = new Subject<SceneType>();

  private UniRx.ISubject<SceneType> m_onSceneLoadSubject = new Subject<SceneType>();

  private UniRx.ISubject<SceneType> m_onSceneLoadFinishSubject = new Subject<SceneType>();

  public IObservable<SceneType> OnSceneUnload => m_onSceneUnloadSubject;

  public IObservable<SceneType> OnSceneLoad => m_onSceneLoadSubject;

  public IObservable<SceneType> OnSceneLoadFinish => m_onSceneLoadFinishSubject;

  public SceneType NowSceneName => _nowScene?.SceneType ?? SceneType.Null;

  public SceneType LastSceneName => _lastScene?.SceneType ?? SceneType.Null;

  private SceneLoader(ScenesConfig config) {
    foreach(var sceneConfig in config.scenesConfig) {
      if(scenes.TryGetValue(sceneConfig.sceneType, out var cfgs)) {
        cfgs.Add(sceneConfig);
      } else {
        cfgs = new List<SceneConfig> {
          sceneConfig,
        };
        scenes.Add(sceneConfig.sceneType, cfgs);
      }

      cfgsByBuildIdx.Add(sceneConfig.sceneBuildIndex, sceneConfig);
    }

    globalScenes = config.globalScenes;
    TypeUtility.ForEach(globalScenes, s => {
      cfgsByBuildIdx.Add(s.sceneBuildIndex, s);
    });
  }

  public ISceneConfig GetSceneConfig(int buildIndex) {
    cfgsByBuildIdx.TryGetValue(buildIndex, out ISceneConfig cfg);
    return cfg;
  }

  /// <summary>
  /// A single entry is returned whatever the game type; with several, the first whose gameTypes
  /// holds it, or null.
  /// </summary>
  public SceneConfig GetSceneConfig(SceneType sceneType, GameType gameType) {
    scenes.TryGetValue(sceneType, out var cfgs);
    if(cfgs == null || cfgs.Count == 0) {
      return null;
    }

    if(cfgs.Count == 1) {
      return cfgs[0];
    }

    return cfgs.Find(c => c.gameTypes.Contains(gameType));
  }

  public int GetSceneBuildId(SceneType sceneType) {
    // The game type comes from parsing AppController.GameSign; an unknown scene is logged and
    // gives -1.
    var cfg = GetSceneConfig(sceneType, GameSigns.Parse(AppController.GameSign));
    if(cfg == null) {
      DebugWrapper.LogError($"{TAG}Can't find scene: {sceneType} for {AppController.GameSign} ");
      return -1;
    }

    return cfg.sceneBuildIndex;
  }

  public void LoadGlobals() {
    // Global scenes load additively and are not made active; GlobalTest scenes load only through
    // LoadGlobalTest.
    foreach(var scene in globalScenes.Where(s => s.SceneType != SceneType.GlobalTest)) {
      SceneManager.LoadSceneAsync(scene.sceneBuildIndex, LoadSceneMode.Additive);
      PrepareSceneLoadEvent(scene, false);
    }
  }

  public void LoadGlobalTest() {
    TypeUtility.ForEach(globalScenes.Where(s => s.SceneType == SceneType.GlobalTest), s => {
      SceneManager.LoadSceneAsync(s.BuildIndex, LoadSceneMode.Additive);
      PrepareSceneLoadEvent(s, false);
    });
  }

  public AsyncOperation Unload(int sceneId, bool async) {
    if(async) {
      return SceneManager.UnloadSceneAsync(sceneId);
    }

    SceneManager.UnloadScene(sceneId);
    return null;
  }

  private AsyncOperation UnloadWithSubScenes(ISceneConfig sceneConfig, bool async) {
    // OnSceneUnload fires before anything unloads; sub-scenes go first, and only the main scene's
    // operation is returned.
    m_onSceneUnloadSubject.OnNext(sceneConfig.SceneType);
    if(sceneConfig.SubScenes.Length > 0) {
      TypeUtility.ForEach(sceneConfig.SubScenes, s => SceneAdditiveLoader.Unload(GetSceneBuildId(s), async));
    }

    return SceneAdditiveLoader.Unload(sceneConfig.BuildIndex, async);
  }

  public bool IsLoading => isLoading;

  private bool isLoading;
  IDisposable waitingLoadRequest;

  public AsyncOperation Load(SceneType sceneType, bool async = false) {
    // A second Load during loading is queued: an earlier queued request is disposed, so only the
    // latest runs, one frame after the next finish event.
    if(isLoading) {
      DebugWrapper.LogError($"场景尚未加载完成，不应该调用切换场景！请检查调用时机！");
      App.uniReport.Log($"在场景正在加载时再次调用加载场景！{StackTraceUtility.ExtractStackTrace()}", Nornerio.Bamboo.UniReport.Severity.IMPORTANT);
      if(waitingLoadRequest != null) {
        waitingLoadRequest.Dispose();
      }
      waitingLoadRequest = OnSceneLoadFinish
        .Take(1)
        .DelayFrame(1)
        .Subscribe(st => {
          waitingLoadRequest = null;
          Load(sceneType, async);
        });
      return null;
    }
    isLoading = true;

    var buildId = GetSceneBuildId(sceneType);
    var sceneConfig = GetSceneConfig(buildId);
    // A build id of -1 or an unknown index gives no config; isLoading is reset so later loads
    // still work.
    if(sceneConfig == null) {
      isLoading = false;
      return null;
    }
    // Nothing is unloaded on the first load, when no current scene is set.
    if(NowSceneName != SceneType.Null && NowSceneName != 0) {
      UnloadWithSubScenes(_nowScene, async);
    }

    // The previous scene becomes the last before OnSceneLoad fires, so subscribers can read both
    // names.
    _lastScene = _nowScene;
    _nowScene = sceneConfig;
    m_onSceneLoadSubject.OnNext(NowSceneName);
    if(_nowScene.SubScenes != null) {
      TypeUtility.ForEach(_nowScene.SubScenes, s => SceneAdditiveLoader.Load(s, async));
    }

    var r = SceneAdditiveLoader.Load(sceneType, async);
    // isLoading stays true until some scene next emits a finish event; global scene loads emit
    // these as well.
    m_onSceneLoadFinishSubject.Subscribe(_ => {
      isLoading = false;
    });

    PrepareSceneLoadEvent(_nowScene, true);
    return r;
  }

  private void PrepareSceneLoadEvent(ISceneConfig sceneConfig, bool setActiveScene) {
    // Without an AppController instance no finish event is emitted, so isLoading stays true.
    if(AppController.HasInstance) {
      AppController.Instance.StartCoroutine(WaitSceneLoading(sceneConfig.BuildIndex, sceneConfig.SubScenes, () => {
        if(setActiveScene) {
          SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(sceneConfig.BuildIndex));
        }

        m_onSceneLoadFinishSubject.OnNext(sceneConfig.SceneType);
      }));
    }
  }

  private IEnumerator WaitSceneLoading(int sceneBuildIndex, IEnumerable<SceneType> subScenes, Action callback) {
    // Checks once per frame; sub-scenes are then awaited one after another after the main scene.
    while(!IsSceneLoaded(sceneBuildIndex)) {
      yield return null;
    }

    if(subScenes != null) {
      foreach(var scene in subScenes.Select(GetSceneBuildId).Select(GetSceneConfig).Where(c => c != null)) {
        // Waits for the sub-scenes one after another; a sub-scene without a config is skipped
        // here.
        yield return WaitSceneLoading(scene.BuildIndex, null, null);
      }
    }

    callback?.Invoke();
  }

  private bool IsSceneLoaded(int sceneBuildId) {
    return SceneManager.GetSceneByBuildIndex(sceneBuildId).isLoaded;
  }

  public AsyncOperation LoadAdditive(SceneType sceneType, bool async = false) {
    // Skips the config's sub-scenes, the isLoading guard and all scene events.
    var buildId = GetSceneBuildId(sceneType);
    if(async) {
      return SceneManager.LoadSceneAsync(buildId, LoadSceneMode.Additive);
    }

    SceneManager.LoadScene(buildId, LoadSceneMode.Additive);
    return null;
  }
}
