/*
 * Forwards every player model to a single panel to display.
 */
using Components;
using Components.UI;

namespace Common.GameModel.View
{
    public class PlayerView : ModelingViewInTime<PlayerModel>
    {
        public PlayerPanelView panel;

        protected override void UpdateModel(PlayerModel model, ref float timeTaken)
        {
            panel.Show(model);
        }
 
    }
}
