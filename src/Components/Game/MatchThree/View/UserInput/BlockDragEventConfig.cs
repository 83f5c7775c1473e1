namespace Components.Game.MatchThree.View.UserInput
{
	/// <summary>
	/// Whether the player may drag blocks now.
	/// </summary>
	public class BlockDragEventConfig
	{
		public bool CanDrag;
	}
}
