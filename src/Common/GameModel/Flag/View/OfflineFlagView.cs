/*
 * Shows a seat's connection state as value 0 when online, 1 when offline, or 2 when offline and
 * run away.
 */
using Components.UI;

namespace Common.GameModel.Flag.View
{
	public class OfflineFlagView : FlagViewHub<OfflineFlag>
    {
		protected override void UpdateModel(OfflineFlag model, ref float timeTaken)
		{
            Show(model.index, model.isOffline ? model.isRunAway ? 2 : 1 : 0);
        }
	}
}
