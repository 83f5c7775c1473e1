namespace Components.Game.MatchThree.View.UserInput
{
	/// <summary>
	/// The restart button was clicked.
	/// </summary>
	public class ClickRestartEvent
	{
	}
}
