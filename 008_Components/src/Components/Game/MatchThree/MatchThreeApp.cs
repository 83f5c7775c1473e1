using System;
using System.Threading.Tasks;
using Components.EventHubSystem;
using Components.MatchThreeHome.View;
using Nornerio.Bamboo.PubSub;

namespace Components.Game.MatchThree
{
	/// <summary>
	/// The match-three game hosted in a scene. Its events go over the host's PubSub through a scene
	/// hub: the one given, or else one the app makes in Init and hands to the scene's listening views.
	/// StartApp takes the host's config; closing the game from its home page calls the host's close
	/// callback. Dispose ends the app's subscriptions.
	/// </summary>
	public class MatchThreeApp : IDisposable
	{
		private readonly PubSub _pubSub;
		private IEventHubForScene _hub;
		private EventHub _ownHub;
		private MatchThreeConfig _config;

		public MatchThreeApp(PubSub pubSub, IEventHubForScene sceneHub)
		{
			_pubSub = pubSub;
			_hub = sceneHub;
		}

		public void Init()
		{
			if (_hub == null)
			{
				_ownHub = new EventHub(_pubSub);
				_ownHub.RegisterUnitySceneEvent();
				_hub = _ownHub;
			}
			_hub.Register<ClickCloseGameEvent>(OnClickCloseGame);
		}

		public void StartApp(MatchThreeConfig config)
		{
			_config = config;
		}

		private Task OnClickCloseGame(ClickCloseGameEvent arg)
		{
			if (_config != null && _config.CloseGameCallback != null)
			{
				_config.CloseGameCallback();
			}
			return Task.CompletedTask;
		}

		public void Dispose()
		{
			if (_ownHub != null)
			{
				_ownHub.Dispose();
				_ownHub = null;
			}
		}
	}
}
