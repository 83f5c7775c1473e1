/*
 * Shows a seat's LiangPaiFlag, using flag value 1 when yes is set and 0 otherwise.
 */
using Components.UI;
using UnityEngine;

namespace Common.GameModel.Flag.View
{
	public class FlagLiangPaiView : FlagViewHub<LiangPaiFlag>
	{

		protected override void UpdateModel(LiangPaiFlag model, ref float timeTaken)
		{
            Show(model.index, model.yes ? 1 : 0);
        }
    }
}
