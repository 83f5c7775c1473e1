/*
 * Shows a seat's YouFlag, passing youID directly as the value index into the flag arrays.
 */
using Components.UI;
using UnityEngine;

namespace Common.GameModel.Flag.View
{
	public class FlagYouView : FlagViewHub<YouFlag>
	{

		protected override void UpdateModel(YouFlag model, ref float timeTaken)
		{
            Show(model.index, model.youID);
        }
	}
}
