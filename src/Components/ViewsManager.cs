/*
 * Per-scene component that ties a scene's views to its scene controller. Awake looks up the scene
 * config by the scene's build index. Start runs a coroutine that waits until the controller hub
 * stops loading and the scenes are loaded, then tells the scene controller that view loading has
 * finished. On destroy it destroys the scene controller and unsubscribes matching view-model
 * handlers. Editor buttons load and unload the config's subscenes additively.
 */
using GameBase.ControllerHub;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cheers;
using Components.SceneHelper;
using Nornerio.Bamboo.PubSub;
using static DebugWrapper;
using RSG;
using UnityEngine.SceneManagement;
using Views;

namespace Components
{
    public class ViewsManager : MonoBehaviour
    {
        private const string TAG = "#ViewsManager#";
        public bool autoRegister = false;

        [HeaderAttribute("已废弃，推荐使用view的autoRegister配置")]
        public ModelingView[] views;

        private ISceneConfig _sceneCfg;

        /// <summary>
        /// Looks up the config again if it is read before Awake has set it.
        /// </summary>
        private ISceneConfig SceneCfg
        {
            get
            {
                if (_sceneCfg == null)
                {
                    _sceneCfg = SceneLoader.Instance.GetSceneConfig(gameObject.scene.buildIndex);
                }

                return _sceneCfg;
            }
        }

        private void Awake()
        {
            _sceneCfg = SceneLoader.Instance.GetSceneConfig(gameObject.scene.buildIndex);
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void Start()
        {
            StartCoroutine(RegisterModelingViews());
        }

        private void Init()
        {
            // The as cast gives null for other controller types, and the null-conditional call
            // then does nothing.
            var ctl = App.controllerHub.GetOrCreateSceneController(SceneCfg.SceneType) as QueuedModelingViewController;
            ctl?.ViewLoadFinish();
        }

        [ClickMe("加载子场景")]
        private void LoadSubScenes()
        {
            System.Array.ForEach(SceneCfg.SubScenes,s =>
            {
                SceneAdditiveLoader.Load(s);
            });
        }

        [ClickMe("卸载子场景")]
        private void UnloadSubScenes()
        {
            System.Array.ForEach(SceneCfg.SubScenes,s =>
            {
                SceneAdditiveLoader.Unload(SceneLoader.Instance.GetSceneBuildId(s));
            });
        }

        private void Dispose()
        {
            App.controllerHub.DestroySceneController(SceneCfg.SceneType);
            
            // Build indexes of every subscene plus the main scene, used to pick this scene's
            // views.
            var ids = SceneCfg.SubScenes.Select(SceneLoader.Instance.GetSceneBuildId)
                .Concat(new[] {SceneCfg.BuildIndex}).ToArray();

            // Handlers that are not ModelingViews are unsubscribed whatever their scene;
            // ModelingViews are unsubscribed only when they live in one of these scenes.
            TypeUtility.ForEach(App.viewModelPubsub.GetAllHandler()
                .Where(v => v as ModelingView == null || ids.Contains((v as ModelingView).gameObject.scene.buildIndex)),
                v =>
                {
                    App.viewModelPubsub.UnSubscribe(v);
                });
        }

        /// <summary>
        /// Without subscenes this returns true at once. Otherwise more scenes than subscenes must
        /// be open (two subscenes need at least three), and every open scene, related or not, must
        /// report loaded.
        /// </summary>
        private bool IsScenesLoaded()
        {
            if (SceneCfg.SubScenes.Length > 0)
            {
                var sceneCount = SceneManager.sceneCount;
                if (sceneCount <= SceneCfg.SubScenes.Length)
                {
                    return false;
                }

                for (int i = 0; i < sceneCount; i++)
                {
                    if (!SceneManager.GetSceneAt(i).isLoaded)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers auto-registering views, inactive ones included, from the main scene and its
        /// subscenes; the set drops duplicates.
        /// </summary>
        private HashSet<ModelingView> GetAutoRegViewsFromScene(ISceneConfig sceneConfig)
        {
            var ids = sceneConfig.SubScenes.Select(SceneLoader.Instance.GetSceneBuildId).ToArray();
            var views = new HashSet<ModelingView>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.buildIndex == sceneConfig.BuildIndex || ids.Contains(scene.buildIndex))
                {
                    foreach (var gameObj in scene.GetRootGameObjects())
                    {
                        foreach (var view in gameObj.GetComponentsInChildren<ModelingView>(true))
                        {
                            if (view.AutoRegister)
                            {
                                views.Add(view);
                            }
                        }
                    }
                }
            }

            return views;
        }

        private IEnumerator RegisterModelingViews()
        {
            yield return new WaitUntil(() => !App.controllerHub.IsLoading);
            
            yield return new WaitUntil(IsScenesLoaded);
            
            Init();
        }
        
        /// <summary>
        /// Queues a model at the tail of the common publish queue.
        /// </summary>
        public static void ReceiveViewModel (object model)
        {
            App.commonPubQueue.AddToTail(model);
        }
    }
}
