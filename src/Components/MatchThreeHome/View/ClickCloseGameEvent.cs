namespace Components.MatchThreeHome.View
{
	/// <summary>
	/// The close button of the match-three home page was clicked.
	/// </summary>
	public class ClickCloseGameEvent
	{
	}
}
