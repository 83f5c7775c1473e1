/*
 * Loads PopupConfig assets from Resources into a static cache keyed by resource path: one global
 * asset plus per-scene assets listed in sceneConfig. It then uses them to find, instantiate, show
 * and hide popup prefabs. Load, LoadAsync and their scene variants fill the cache, and
 * ClearInstance and UnloadScene empty it. Prefab lookup by component type searches every cached
 * asset, but the live-popup list and the sorting-order counter belong to each asset, so Show and
 * Hide for a popup need to be called on the same asset.
 */
namespace GameBase
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PopupConfig.asset")]
    public class PopupConfig : ScriptableObject
    {
        public const string MessageBoxPrefab = "MessageBoxMobile";
        public const string MessageBoxWithTitlePrefab = "MessageBoxMobileWithTitle";
        public const string ConfirmationBoxPrefab = "ConfirmationBoxMobile";
        public const string LoginBoxPrefab = "Login";
        public const string QueueBoxPrefab = "QueueSpriteMobile";
        public const string WaitingPrefab = "Waiting";
        public const string CancellablePrefab = "CancellableWaiting";

        private const string PrefabPath = "GlobalPopup";

        /// <summary>
        /// Maps a scene to the Resources path of its config. Scenes not listed get no scene config,
        /// and LoadScene returns null for them.
        /// </summary>
        private static Dictionary<SceneType, string> sceneConfig = new Dictionary<SceneType, string>() {
            {SceneType.Home, "HomePopup" },
        };

        /// <summary>
        /// Maps each listed popup kind to its prefab-name constant; any other value returns an
        /// empty string.
        /// </summary>
        public static string GetPopupPrefabName(SystemPopup pop)
        {
            string prefName = string.Empty;

            switch (pop)
            {
                case SystemPopup.MessageBox:
                    prefName = MessageBoxPrefab;
                    break;

                case SystemPopup.MessageBoxWithTitle:
                    prefName = MessageBoxWithTitlePrefab;
                    break;

                case SystemPopup.ConfirmBox:
                    prefName = ConfirmationBoxPrefab;
                    break;

                case SystemPopup.LoginBox:
                    prefName = LoginBoxPrefab;
                    break;

                case SystemPopup.QueueBox:
                    prefName = QueueBoxPrefab;
                    break;

                case SystemPopup.Waiting:
                    prefName = WaitingPrefab;
                    break;

                case SystemPopup.CancellableWaiting:
                    prefName = CancellablePrefab;
                    break;
            }

            return prefName;
        }

        public static PopupConfig Instance
        {
            // Goes through the cache on each access, so after ClearInstance the next access loads
            // the asset again from Resources.
            get { return Load(PrefabPath); }
        }

        public static PopupConfig SceneInstance
        {
            get
            {
                var scene = SceneLoader.Instance.NowSceneName;
                return LoadScene(scene);
            }
        }

        /// <summary>
        /// Shared by all config assets and keyed by Resources path; an entry can be null when its
        /// asset was missing.
        /// </summary>
        private static Dictionary<string, PopupConfig> s_instance = new Dictionary<string, PopupConfig>();

        public static void ClearInstance()
        {
            s_instance.Clear();
            // Dropping the cache references first lets UnloadUnusedAssets free configs that
            // nothing else still references.
            Resources.UnloadUnusedAssets();
        }

        public static PopupConfig Load(string name)
        {
            PopupConfig cfg = null;
            // A failed load is cached as null as well, so later calls for the same name return
            // null without calling Resources.Load again.
            if (!s_instance.TryGetValue(name, out cfg))
            {
                cfg = Resources.Load<PopupConfig>(name);
                s_instance.Add(name, cfg);
            }

            return cfg;
        }

        public static PopupConfig LoadScene(SceneType scene)
        {
            string path = string.Empty;
            if (!sceneConfig.TryGetValue(scene, out path))
            {
                return null;
            }

            return PopupConfig.Load(path);
        }

        public static void UnloadScene(SceneType scene)
        {
            string path = string.Empty;
            if (!sceneConfig.TryGetValue(scene, out path))
            {
                return;
            }

            // Removes only the scene entry; the global config stays cached.
            s_instance.Remove(path);
            Resources.UnloadUnusedAssets();
        }

        public static IEnumerator LoadAsync(string name = PrefabPath)
        {
            PopupConfig cfg = null;
            // Names already cached finish at once, including those cached as null.
            if (s_instance.TryGetValue(name, out cfg))
            {
                yield break;
            }

            ResourceRequest req = Resources.LoadAsync<PopupConfig>(name);
            while (!req.isDone)
            {
                // Yields the progress value until loading is done, so a calling coroutine can wait
                // on this enumerator with yield return.
                yield return req.progress;
            }

            cfg = req.asset as PopupConfig;
            s_instance.Add(name, cfg);
        }

        public static IEnumerator LoadSceneAsync(SceneType scene)
        {
            string path = string.Empty;
            if (!sceneConfig.TryGetValue(scene, out path))
            {
                yield break;
            }

            yield return LoadAsync(path);
        }

        public T InstantiatePopup<T>(string prefName = null) where T : MonoBehaviour
        {
            // Clones the first matching prefab found in any cached config, and returns null when
            // none has a T component with that name.
            T prefab = GetPopupPrefab<T>(prefName);
            if(prefab == null)
                return null;
            return GameObject.Instantiate(prefab);
        }

        public T GetPopupPrefab<T>(string prefName = null) where T : MonoBehaviour
        {
            T pref = default(T);
            if (TryGetPopupPrefab(prefName, out pref))
            {
                return pref;
            }

            return null;
        }

        public GameObject InstantiatePopup(string name)
        {
            // Searches only this asset's list and compares names exactly, so it clones the first
            // GameObject named name.
            foreach (GameObject go in PopupPrefabList)
            {
                if (go.name == name)
                {
                    return GameObject.Instantiate(go);
                }
            }

            return null;
        }

        /// <summary>
        /// Popups created through Show on this asset; destroyed entries are pruned during instance
        /// lookup.
        /// </summary>
        private List<MonoBehaviour> m_Popups = new List<MonoBehaviour>();

        /// <summary>
        /// Reuses a live tracked instance matching type and name before instantiating, so
        /// repeated Show calls stack no duplicates.
        /// </summary>
        public T Show<T>(string prefName = null) where T : MonoBehaviour
        {
            T pop = default(T);
            // A live tracked popup of type T with that name is reused, so a second Show brings the
            // same object forward instead of cloning again.
            if (!TryGetPopupInstance(prefName, out pop))
            {
                pop = InstantiatePopup<T>(prefName);
                if (pop != null)
                    m_Popups.Add(pop);
            }

            if (pop != null)
            {
                pop.gameObject.SetActive(true);
                // Moving it to the last sibling also draws it last among its siblings when it has
                // no Canvas of its own.
                pop.transform.SetAsLastSibling();

                Canvas canvas = pop.GetComponent<Canvas>();
                if (canvas != null)
                {
                    // Each Show gives the next order and then bumps the counter: showing A and
                    // then B gives them 0 and 1 and leaves the counter at 2, so the latest shown
                    // sits on top.
                    canvas.sortingOrder = m_currentSortingOrder++;
                }
            }

            return pop;
        }

        /// <summary>
        /// Deactivates the newest tracked match and steps the counter back by one. With A and B
        /// shown as above, hiding B returns the counter to 1, so the next Show uses order 1 again.
        /// </summary>
        public void Hide<T>(string prefName = null) where T : MonoBehaviour
        {
            T pop = default(T);
            if (TryGetPopupInstance(prefName, out pop))
            {
                pop.gameObject.SetActive(false);
                --m_currentSortingOrder;
            }
        }

        private int m_currentSortingOrder = 0;

        public GameObject[] PopupPrefabList;

        /// <summary>
        /// Static, so it looks through every cached config, skipping null entries. It returns the
        /// first prefab whose root has a T component and, when prefName is given, exactly that
        /// name.
        /// </summary>
        private static bool TryGetPopupPrefab<T>(string prefName, out T prefab)
            where T : MonoBehaviour
        {
            foreach (var cfg in s_instance.Values.Where(c => c != null))
            {
                foreach (GameObject go in cfg.PopupPrefabList)
                {
                    var tPref = go.GetComponent<T>();
                    if (tPref != null)
                    {
                        // Prefab lookup needs an exact name, while instance lookup in
                        // TryGetPopupInstance also accepts the clone suffix, since Unity names
                        // clones "Name(Clone)".
                        if (prefName == null || tPref.name == prefName)
                        {
                            prefab = tPref;
                            return true;
                        }
                    }
                }
            }

            prefab = null;
            return false;
        }

        private bool TryGetPopupInstance<T>(string prefName, out T instance) where T : MonoBehaviour
        {
            instance = null;
            // Walks backwards so RemoveAt skips no entries, which also makes the most recently
            // added match win.
            for (int i = m_Popups.Count - 1; i >= 0; i--)
            {
                MonoBehaviour popup = m_Popups[i];
                // Equals(null) catches popups whose GameObject was destroyed, which Unity treats
                // as equal to null even though the reference is still set.
                if (popup == null || popup.Equals(null))
                {
                    m_Popups.RemoveAt(i);
                }
                else if (popup is T)
                {
                    if (prefName == null || popup.name == prefName || popup.name == prefName + "(Clone)")
                    {
                        instance = popup as T;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Editor helper that removes empty slots from PopupPrefabList.
        /// </summary>
        [Cheers.ClickMe]
        [ContextMenu("整理")]
        void ArrangePrefabList()
        {
            var list = PopupPrefabList.Where(go => go != null);
            PopupPrefabList = list.ToArray();
        }
    }
}
