/*
 * Turns the link delay on when constructed and off when LoginSuccessTopic arrives, by publishing
 * DelayEvent on its topics bus for ServerListLinkOpener.
 */
using System;
using Nornerio.Bamboo.PubSub;
using UniRx;


namespace Components.HyperlinkOpeners
{
	/// <summary>
	/// 负责在登录成功之前，暂时不显示链接
	/// </summary>
	public class ServerListLinkOpenerController : IDisposable
	{
		private readonly CompositeDisposable _disposables;
		private readonly PubSub _topics;

		public ServerListLinkOpenerController(PubSub topics)
		{
			_topics = topics;
			_disposables = new CompositeDisposable
			{
				topics.Subscribe<LoginSuccessTopic>(Receive)
			};
			
			_topics.Publish(new ServerListLinkOpener.DelayEvent { EnableDelay = true });
		}

		private void Receive(LoginSuccessTopic loginSuccessTopic)
		{
			_topics.Publish(new ServerListLinkOpener.DelayEvent { EnableDelay = false });
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}
	}
}
