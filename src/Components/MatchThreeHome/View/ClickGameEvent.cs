namespace Components.MatchThreeHome.View
{
	/// <summary>
	/// The start-game button of the match-three home page was clicked.
	/// </summary>
	public class ClickGameEvent
	{
	}
}
