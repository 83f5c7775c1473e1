using UnityEngine;

namespace Components.UserInput.WorldDetector
{
    public interface ISelectStatus
    {
        /// <summary>
        /// Refreshes the status that GetSelectPhase and GetSelectPosition then report.
        /// </summary>
        void UpdateStatus();

        SelectPhase GetSelectPhase();

        /// <summary>
        /// 选中对象的位置
        /// </summary>
        Vector3 GetSelectPosition();
    }
}
