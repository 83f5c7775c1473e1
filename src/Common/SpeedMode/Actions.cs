/*
 * Queue message on the game.speedmode channel, carrying room type, id and join flag.
 */
using System.Collections.Generic;
using GameBase;

namespace Common.SpeedMode
{
	public partial class Actions
	{
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		public struct Queue
		{
			public RoomType roomType;
		    public string id;
		    public bool isJoin;
		}
	}

}
