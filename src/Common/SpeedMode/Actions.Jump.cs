using GameBase;

namespace Common.SpeedMode
{
	public partial class Actions
	{
		/// <summary>
		/// The jump into a speed-mode field (Commands.onJump); it carries nothing.
		/// </summary>
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		public struct Jump
		{
		}
	}
}
