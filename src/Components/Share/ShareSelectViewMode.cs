using UnityEngine;
using UnityEngine.UI;
using Logger = DebugWrapper.Logger;

namespace Components.Share
{
    /// <summary>
    /// Each value selects which scope the share view works in; the names carry existing Chinese
    /// summaries.
    /// </summary>
    public enum ShareSelectViewMode
    {
        /// <summary>
        /// 本地
        /// </summary>
        Local,

        /// <summary>
        /// 全球
        /// </summary>
        Global,
    };
}
