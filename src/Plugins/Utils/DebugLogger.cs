using Nornerio.Bamboo.Debug;

namespace Plugins.Utils
{
    /// <summary>
    /// The logger that the Bamboo network parts are given: it writes to Unity's log.
    /// </summary>
    public class DebugLogger : ILogger
    {
        public void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public void LogWarning(string message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
