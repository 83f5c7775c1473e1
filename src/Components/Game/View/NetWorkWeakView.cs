/*
 * Toggles a weak-network indicator from the heartbeat status; the model's Show flag is set only
 * for Status.Retry.
 */
using UnityEngine;

namespace Components.Game.View
{
    public class NetworkWeakView : ModelingViewInTime<NetworkWeakView.Model>
    {
        public GameObject m_networkWeakView;

        public struct Model
        {
            public bool Show;

            public static Model BuildUsingHeartBeatStatus(GameBase.HeartBeat.Status status)
            {
                return new Model
                {
                    Show = status == GameBase.HeartBeat.Status.Retry
                };
            }
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // With no indicator assigned, updates do nothing.
            if (m_networkWeakView == null)
            {
                return;
            }
            m_networkWeakView.SetActive(model.Show);
        }
    }
}
