using System;
using Components.Audio;

namespace Components.Game.MatchThree
{
	/// <summary>
	/// What the host gives the game when it starts: how to close the game, and the audio groups'
	/// on/off state.
	/// </summary>
	public class MatchThreeConfig
	{
		public Action CloseGameCallback;
		public AudioGroupOnData[] AudioConfigs;
	}
}
