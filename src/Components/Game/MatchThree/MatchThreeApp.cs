using System;
using System.Threading.Tasks;
using Components.EventHubSystem;
using Components.Game.MatchThree.LevelData;
using Components.Game.MatchThree.View.UserInput;
using Components.MatchThreeHome.View;
using LitJson;
using Nornerio.Bamboo.PubSub;
using UnityEngine;

namespace Components.Game.MatchThree
{
	/// <summary>
	/// The match-three game hosted in a scene. Its events go over the host's PubSub through a scene
	/// hub: the one given, or else one the app makes in Init and hands to the scene's listening views.
	/// StartApp takes the host's config and starts the first level of the levels asset (a round
	/// starts, then the level's map); a restart click starts it again. Closing the game from its
	/// home page calls the host's close callback. Dispose ends the app's subscriptions.
	/// </summary>
	public class MatchThreeApp : IDisposable
	{
		/// <summary>
		/// The levels asset: a JSON array of level maps.
		/// </summary>
		private const string LevelsAsset = "MatchThree/Levels";

		private readonly PubSub _pubSub;
		private IEventHubForScene _hub;
		private EventHub _ownHub;
		private MatchThreeConfig _config;
		private LevelMap[] _levels;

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
			_hub.Register<ClickRestartEvent>(OnClickRestart);
		}

		public void StartApp(MatchThreeConfig config)
		{
			_config = config;
			_levels = JsonMapper.ToObject<LevelMap[]>(Resources.Load<TextAsset>(LevelsAsset).text);
			StartLevel();
		}

		private async Task StartLevel()
		{
			await _hub.Publish(new GameStart());
			await _hub.Publish(_levels[0]);
		}

		private Task OnClickRestart(ClickRestartEvent arg)
		{
			return StartLevel();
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
