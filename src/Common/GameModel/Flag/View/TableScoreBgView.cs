/*
 * Toggles the single table score background, always on slot 0, using value 1 when shown and 0
 * otherwise.
 */
using Components.UI;

namespace Common.GameModel.Flag.View
{
	public class TableScoreBgView : FlagViewHub<TableScoreBgFlag>
	{ 
		protected override void UpdateModel(TableScoreBgFlag model, ref float timeTaken)
		{

            Show(0, model.show ? 1 : 0);
		}
	}
}
