namespace Components.Game.MatchThree.View.UserInput
{
	/// <summary>
	/// The return button was clicked: back to the match-three home page.
	/// </summary>
	public class ClickReturnEvent
	{
	}
}
