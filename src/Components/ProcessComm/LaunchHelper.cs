/*
 * Starts an external program through the shell with the program's own folder as working directory,
 * logging and returning null if the start throws. It also starts a coroutine on the app controller
 * that polls until a process exits and then calls a callback.
 */
using System;
using System.Diagnostics;
using GameBase.EngineImport;
using UnityEngine;

namespace Components.ProcessComm
{
	public static class LaunchHelper
	{
		public static Process LaunchApplication(string appPathFile, string paramater)
		{
			try
			{
				return Process.Start(new ProcessStartInfo(appPathFile, paramater) { UseShellExecute = true, WorkingDirectory = System.IO.Path.GetDirectoryName(appPathFile) });
			}
			catch (Exception ex)
			{
				global::DebugWrapper.LogErrorFormat("Launch {0} {1} fail. {2}", appPathFile, paramater, ex.Message);
				return null;
			}
		}

		public static void ListenExited(Process process, Action onExited)
		{
			Common.AppController.Instance.StartCoroutine(PureCoroutine.WaitWhile(() => !process.HasExited, 1, onExited));
		}
	}
}
