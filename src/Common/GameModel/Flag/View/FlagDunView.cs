/*
 * Shows a seat's DunFlag, using flag value 1 when yes is set and 0 otherwise.
 */
using Components.UI;
using UnityEngine;


namespace Common.GameModel.Flag.View
{
	public class FlagDunView : FlagViewHub<DunFlag>{

		protected override void UpdateModel(DunFlag model, ref float timeTaken)
		{
            Show(model.index, model.yes?1:0);
        }
	}
}
