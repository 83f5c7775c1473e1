/*
 * Runs an automated in-game check, for each server game type that is not ignored, that a player
 * handed to delegate play in the room ends up back on the home scene. StartTest builds a lazy
 * sequence of per-game tests. Sequence awaits them one at a time, then PrintResult summarises the
 * shared results list. Each test joins a room, waits for the game-start topic and requests
 * delegation. It then polls the scene once a minute for waitingSec before asking to leave. Room
 * actions are made by reflection on the room scene controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Cheers;
using Common;
using GameBase;
using Nornerio.Bamboo.DB;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using ViewComponents.Async;
using static ComponentExtensions;

namespace Components.Test
{
	public class TestKickAfterBalance : MonoBehaviour
	{
		[SerializeField]
		List<ServerGameType> ignoreGames = new List<ServerGameType>();

		[SerializeField]
		float waitingSec = 360;

		enum TestResult
		{
			Kicked,
			ExitSucc,
			ExitFail,
			Skip,
		}

		[SerializeField]
		LogListView logView;

		public void OnWaitingChanged(InputField sender)
		{
			// Text that is not a number keeps the previous value, and the value is clamped to
			// 10–1200, so "5" becomes 10 and the field is rewritten with it.
			waitingSec = Mathf.Clamp(int.TryParse(sender.text, out var sec) ? sec : (int)waitingSec, 10, 1200);
			sender.text = waitingSec.ToString();
		}

		public void LoadMatchThree()
		{
			App.openerHub.OpenAsync(new GameHyperlink { gameType = ServerGameType.XiaoXiaoLe });
		}

		/// <summary>
		/// Only types listed in GameSigns.GameTypes are ever tested.
		/// </summary>
		ServerGameType[] validGames = GameSigns.GameTypes.Select(d => d.ToServerGameType()).ToArray();
		List<(string, TestResult)> results = new List<(string, TestResult)>();

		[ClickMe]
		public void StartTest()
		{
			if (!Application.isPlaying)
			{
				logView.Log("启动游戏后进行测试！");
				return;
			}
			// Each test joins from the home scene and later judges a kick by a return to it.
			if (AppController.HasInstance == false || SceneLoader.Instance.NowSceneName != SceneType.Home)
			{
				logView.Log("登录到首页后进行测试！");
				return;
			}
			logView.ClearLog();
			results.Clear();
			try
			{
				// The query is deferred, so each TestGameServer call starts only when Sequence
				// enumerates it, and games run one after another instead of all at once. Each game
				// uses its server entry with the lowest betCount.
				var testListTask = App.database.GameServers.KeyValues
				     .Where(kv => validGames.Contains(kv.Key) && !ignoreGames.Contains(kv.Key))
				     .OrderBy(kv => kv.Key)
				     .Select(gs => (k: gs.Key, v: gs.Value.OrderBy(d => d.betCount).First()))
				     .Select(d => TestGameServer(d.k, d.v));
				Sequence(testListTask, PrintResult);
			}
			catch (Exception e)
			{
				logView.Log($"[Error]{e}");
			}
		}

		private async Task Sequence(IEnumerable<Task> tasks, Action callback)
		{
			foreach (var task in tasks)
			{
				await task;
			}
			callback?.Invoke();
		}

		private void PrintResult()
		{
			logView.Log($"[result] {results.Count(r => Passed(r.Item2))} passed, {results.Count(r => !Passed(r.Item2))} failed.");
			foreach (var r in results)
			{
				logView.Log($"[result]{r.Item1}:{r.Item2}");
			}
		}

		private static bool Passed(TestResult result)
		{
			return result == TestResult.Kicked || result == TestResult.ExitSucc;
		}

		private async Task TestGameServer(ServerGameType type, GameServerCommData data)
		{
			var sign = GameSigns.GetGameSign(type);
			logView.Log("test " + sign + " begin.");
			AppController.Instance.JoinGameServer(sign, TGameServerBase.Convert(data), RoomType.NORMAL, false);
			var result = TestResult.Skip;
			var waiting = new TaskCompletionSource<bool>();
			var sub = App.Topics.Subscribe<StartServerGameTopic>(async(topic) =>
			{
				try
				{
					await GameStart();
					waiting.SetResult(true);
				}
				catch (Exception e)
				{
					waiting.SetException(e);
				}
			});
			// If the start topic's handler has not finished within 60 seconds, the game is
			// recorded as Skip and ReqQueue is called with false on the room controller.
			var timeout = Task.Delay(60000);

			var first = await Task.WhenAny(waiting.Task, timeout);
			sub.Dispose();
			if (first == timeout)
			{
				waiting.SetCanceled();
				InvokeOnRCA(out _, "ReqQueue", false);
				logView.Log("test " + sign + " skip, can not start game.");
				await Task.Delay(1000);
			}
			else
			{
				var finishWaiting = new TaskCompletionSource<TestResult>();
				var sub2 = App.Topics.Subscribe<EndServerGameTopic>(async(topic) =>
				{
					try{
						var res = await GameFinish();
						finishWaiting.SetResult(res);
					}
					catch(Exception e) {
						finishWaiting.SetException(e);
					}
				});
				// There is no timeout here; the test waits until the end topic arrives and its
				// handler completes.
				result = await finishWaiting.Task;
				sub2.Dispose();
				logView.Log("test " + sign + " finish, result: " + result);
			}
			results.Add((sign, result));
			// Leaves any room scene so the next game starts from home.
			if (SceneLoader.Instance.NowSceneName == SceneType.RoomScene)
			{
				InvokeOnRCA(out _, "LoadHomeScene");
				await Task.Delay(2000);
			}
		}

		async Task GameStart()
		{
			// Gives the room six seconds after start before delegation is requested.
			await new WaitForSeconds(6f);
			ReqDelegate();
		}

		async Task<TestResult> GameFinish()
		{
			// Counts down in 60-second steps. With 360 the log shows 360, 300 … 60, and the scene
			// is checked after each minute, six times in all. An exit is requested only if it is
			// still not home after that.
			var left = waitingSec;
			var perSec = new WaitForSeconds(60);
			while (left > 0)
			{
				logView.Log($"waiting for kick [{(int)left} sec.]");
				left -= 60;
				await perSec;
				if (CheckExitGame())
				{
					return TestResult.Kicked;
				}
			}
			return await ReqExitGame();
		}

		void ReqDelegate()
		{
			InvokeOnRCA(out _, "PushToCtrler", new TRequestDelegateMsg { IsDelegate = true });
		}

		bool CheckExitGame()
		{
			if (SceneLoader.Instance.NowSceneName == SceneType.Home)
			{
				return true;
			}
			return false;
		}

		async Task<TestResult> ReqExitGame()
		{
			// Without a room scene controller there is nothing to leave, so the game counts as
			// Kicked.
			if (!InvokeOnRCA(out _, "OnClickReturn"))
			{
				return TestResult.Kicked;
			}
			logView.Log("request exit game, check after 5 seconds.");
			await Task.Delay(5000);
			return CheckExitGame() ? TestResult.ExitSucc : TestResult.ExitFail;
		}

		bool InvokeOnRCA(out object result, string method, params object[] parms)
		{
			result = null;
			var ctrl = App.controllerHub.GetSceneController(SceneType.RoomScene);
			if (ctrl == null)
			{
				return false;
			}
			// Finds a public or private instance method by name. The returned bool only reports
			// whether the controller existed.
			result = ctrl.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl, parms);
			return true;
		}
	}
}
