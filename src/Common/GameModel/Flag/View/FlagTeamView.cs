/*
 * Shows a seat's TeamFlag, using the team index directly as the flag value.
 */
using Components.UI;

namespace Common.GameModel.Flag.View
{
	public class FlagTeamView : FlagViewHub<TeamFlag>
	{
		protected override void UpdateModel(TeamFlag model, ref float timeTaken)
		{
			Show(model.index, model.teamIndex);
		}
	}
}
