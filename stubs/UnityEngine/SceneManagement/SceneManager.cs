// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes by name, loaded (and unloaded asynchronously) at
// the next frame. Building a scene's start objects is the player's part: it sets SceneManager.SceneBuilder
// (stubs/Player holds the table).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
        /// <summary>
        /// Unity reports the scene asset's real path; this stub builds one from the name under
        /// Assets/Scenes.
        /// </summary>
        public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
        public int buildIndex => SceneManager.BuildScenes.IndexOf(name);
        public bool isLoaded => SceneManager.IsLoaded(m_Handle);
        public bool IsValid() => name != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && g.m_SceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static partial class SceneManager
    {
        sealed class Pending { public string Name; public LoadSceneMode Mode; public AsyncOperation Op; }

        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static readonly HashSet<int> s_Loaded = new HashSet<int>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static readonly List<(Scene Scene, AsyncOperation Op)> s_PendingUnloads = new List<(Scene, AsyncOperation)>();
        static int s_NextHandle = 1;
        static int s_Active;

        /// <summary>The scenes in build order (the player's build settings).</summary>
        public static List<string> BuildScenes { get; } = new List<string>();
        /// <summary>Builds a loaded scene's start objects; the player sets it.</summary>
        public static Action<string> SceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static int ActiveSceneHandle
        {
            get
            {
                if (s_Active == 0) s_Active = NewScene("MainScene");
                return s_Active;
            }
        }

        internal static string NameOf(int handle) => s_Names.TryGetValue(handle, out var n) ? n : null;
        internal static bool IsLoaded(int handle) => s_Loaded.Contains(handle);

        static int NewScene(string name)
        {
            int h = s_NextHandle++;
            s_Names[h] = name;
            s_Loaded.Add(h);
            return h;
        }

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(ActiveSceneHandle);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            s_Active = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(s_Names.Where(p => p.Value == name && s_Loaded.Contains(p.Key)).Select(p => p.Key).FirstOrDefault());
        public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < BuildScenes.Count ? GetSceneByName(BuildScenes[index]) : default;
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded.OrderBy(h => h).ElementAt(index));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(BuildScenes[sceneBuildIndex], mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(BuildScenes[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Unity prints nothing here; this stub writes each requested load to the console.
            Console.WriteLine($"[Player] load scene {sceneName} ({mode})");
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Name = sceneName, Mode = mode, Op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        // The scene's objects go during the operation (at the next frame), not inside the call, as in Unity.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            s_PendingUnloads.Add((scene, op));
            return op;
        }

        static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            foreach (var go in scene.GetRootGameObjects()) go.DestroyNow();
            s_Loaded.Remove(scene.handle);
            sceneUnloaded?.Invoke(scene);
        }

        // At the start of a frame: the loads asked for in the last one, as Unity does.
        internal static void ProcessPending()
        {
            foreach (var u in s_PendingUnloads.ToArray())
            {
                s_PendingUnloads.Remove(u);
                Unload(u.Scene);
                u.Op.Complete();
            }
            foreach (var p in s_Pending.ToArray())
            {
                if (!p.Op.allowSceneActivation) { p.Op.progress = 0.9f; continue; }
                s_Pending.Remove(p);
                var old = GetActiveScene();
                if (p.Mode == LoadSceneMode.Single)
                {
                    foreach (var go in EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && !g.m_DontDestroyOnLoad))
                        go.DestroyNow();
                    foreach (var h in s_Loaded.ToArray()) { s_Loaded.Remove(h); sceneUnloaded?.Invoke(new Scene(h)); }
                }
                int handle = NewScene(p.Name);
                if (p.Mode == LoadSceneMode.Single) s_Active = handle;
                int building = s_Active;
                s_Active = handle;
                try { SceneBuilder?.Invoke(p.Name); }
                catch (Exception e) { Debug.LogException(e); }
                s_Active = building;
                Time.MarkLevelLoad();
                p.Op.Complete();
                sceneLoaded?.Invoke(new Scene(handle), p.Mode);
                if (p.Mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, new Scene(handle));
            }
        }

        internal static void Reset()
        {
            s_Names.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_PendingUnloads.Clear();
            s_Active = 0;
        }
    }
}
