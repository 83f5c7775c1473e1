// Stand-in for the Unity engine: members of the core types (vectors, Matrix4x4, RectTransform, SceneManager) that the
// parts call beside the core stand-in's own.
using System;

namespace UnityEngine
{
    public partial struct Vector2
    {
        public float SqrMagnitude() => x * x + y * y;
        public void Scale(Vector2 scale) { x *= scale.x; y *= scale.y; }
    }

    public partial struct Matrix4x4
    {
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) => this = TRS(pos, q, s);
    }

    public sealed partial class RectTransform
    {
        public delegate void ReapplyDrivenProperties(RectTransform driven);
        // Raised when a driven rect wants its layout applied again; nothing in the stand-in drives rects, so it is never raised.
        public static event ReapplyDrivenProperties reapplyDrivenProperties;
    }
}

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(int sceneBuildIndex) => UnloadScene(GetSceneByBuildIndex(sceneBuildIndex));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) => UnloadScene(GetSceneByName(sceneName));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            Unload(scene);   // at once, unlike UnloadSceneAsync
            return true;
        }
    }
}
