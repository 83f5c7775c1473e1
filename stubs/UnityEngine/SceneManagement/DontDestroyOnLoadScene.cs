// Stand-in for the Unity engine (UnityEngine.SceneManagement): the scene that Object.DontDestroyOnLoad moves an object
// into, as Unity does. It is in no load or unload: unloading the scene the object was made in leaves it alone.
namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        static int s_DontDestroyOnLoad;

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (s_DontDestroyOnLoad == 0 || !s_Names.ContainsKey(s_DontDestroyOnLoad))
            {
                s_DontDestroyOnLoad = s_NextHandle++;
                s_Names[s_DontDestroyOnLoad] = "DontDestroyOnLoad";
            }
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.m_SceneHandle = s_DontDestroyOnLoad;
        }
    }
}
