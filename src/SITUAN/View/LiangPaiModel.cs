using System;
using GameBase;
using SITUAN.Comm;

namespace SITUAN.View
{
	/// <summary>
	/// The show-hand (liang-pai) menu at one stage: whether this player acts, the time it has, and the
	/// callback that gets the stage and the player's yes or no. isReset clears the menu.
	/// </summary>
	[Serializable]
	[EventQueueMessage("", "game", Channel = "game")]
	public class LiangPaiModel
	{
		public ShowHandCardType Stage;
		public bool isSelfAction;
		public float actionTimeMs;
		public Action<ShowHandCardType, bool> callback;
		public bool isReset;
	}
}
