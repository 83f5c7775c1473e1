/*
 * Copies the model's enable flag onto the player info manager's Interactable. With no manager
 * assigned, the model is ignored and timeTaken is left as given.
 */
using Common;
using Components;

namespace CSMJ.Room
{
    /// <summary>
    /// 是否允许自由查看开关
    /// </summary>
    public class FreeLookSwitch : ModelingViewInTime<FreeLookSwitch.Model>
    {
        [UnityEngine.SerializeField]
        private RoomPlayerInfoManager playerInfoManager;

        public struct Model
        {
            public bool enable;
        };

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (playerInfoManager != null)
            {
                playerInfoManager.Interactable = model.enable;
            }
        }
    }
}
