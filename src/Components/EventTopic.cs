/*
 * Event classes for game lifecycle steps: starting and ending local and server games, entering and
 * leaving the game server, login success, and hyperlink game jumps. Most carry no data.
 * ExitGameServerTopic says whether to reconnect, and JumpGameEvent carries the link, status and
 * game name.
 */
using System;
using Nornerio.Bamboo.Hyperlink.Types;

namespace Components
{
	public class EndLocalGameTopic
	{   
	}  

	public class EndServerGameTopic
	{   
	}

	public class EnterGameServerTopic
	{   
	}


	public class ExitGameServerTopic
	{
		public readonly  bool NeedReconnectGameServer;
		public ExitGameServerTopic(bool needReconnectGameServer)
		{
			NeedReconnectGameServer = needReconnectGameServer;
		}
	}

	public class JumpGameEvent
	{
		public readonly DoStatus Status;
		public readonly String GameName;
		public readonly GameHyperlink GameHyperlink;

		public JumpGameEvent(GameHyperlink gameHyperlink, DoStatus status, String gameName)
		{
			GameHyperlink = gameHyperlink;
			Status = status;
			GameName = gameName;
		}
	}

	public class LoginSuccessTopic
	{
		
	} 

	public class StartLocalGameTopic
	{   
	}  

	public class StartServerGameTopic
	{   
	}
}
