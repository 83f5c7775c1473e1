/*
 * Keeps one cancellable waiting popup alive through static fields that are shared by every call:
 * the instance, the cancel callback and the pending DOTween delay. CreateInstance shows or reuses
 * the popup and sets its message. It then starts a delay, and only after that delay is the
 * background button wired to OnClickBackground. A tap runs the stored callback and destroys the
 * popup through ClearInstance.
 */
using System;
using DG.Tweening;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Components
{
	public class CancellableWaiting : MonoBehaviour
	{
		public Text TextMessage;
		public Image TextBack;
		public Button backgroundBtn;

		private static CancellableWaiting g_Instance;
		private static Action cancelCallback;
		private static Sequence pendingSequence;

		/// <summary>
		/// The static field is cleared only when the destroyed object is the current instance, so
		/// destroying some other copy keeps the live popup reachable.
		/// </summary>
		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		public static void CreateInstance(string text, float cancellableDelayInSeconds = 3f, Action cancelAction = null)
		{
			if (g_Instance == null)
			{
				g_Instance = PopupConfig.Instance.InstantiatePopup(PopupConfig.GetPopupPrefabName(SystemPopup.CancellableWaiting)).GetComponent<CancellableWaiting>();
			}

			// An empty or null message shows no text and hides the backing image.
			g_Instance.TextMessage.text = string.IsNullOrEmpty(text) ? "" : text;
			g_Instance.TextBack.gameObject.SetActive(!string.IsNullOrEmpty(text));
			// Listeners from an earlier call are removed, so the background stays inert until the
			// new delay has elapsed.
			g_Instance.backgroundBtn.onClick.RemoveAllListeners();
			cancelCallback = cancelAction;
			// Killing the earlier sequence stops an old delay from arming the button before the
			// new delay runs out.
			if (pendingSequence != null)
			{
				pendingSequence.Kill();
			}
			pendingSequence = DOTween.Sequence().AppendInterval(cancellableDelayInSeconds).AppendCallback(() =>
			{
				// The popup may be destroyed before the delay ends; in that case nothing is
				// attached.
				if (g_Instance == null)
				{
					return;
				}

				if (g_Instance.backgroundBtn == null)
				{
					return;
				}

				g_Instance.backgroundBtn.onClick.AddListener(OnClickBackground);
			});
			TextLog.writeLine(TLogType.ltLog, "CancellableWaiting.CreateInstance");
		}

		public static void OnClickBackground()
		{
			TextLog.writeLine(TLogType.ltLog, "CancellableWaiting.OnClickBackground!");
			if (cancelCallback != null)
			{
				cancelCallback();
			}

			g_Instance.backgroundBtn.onClick.RemoveAllListeners();
			ClearInstance();
		}

		/// <summary>
		/// Replaces the callback that a later background tap will run, without restarting the
		/// delay.
		/// </summary>
		public static void SetCancelCallback(Action callback)
		{
			cancelCallback = callback;
		}

		public static void ClearInstance()
		{
			if (g_Instance != null)
			{
				Destroy(g_Instance.gameObject);
				g_Instance = null;
				Resources.UnloadUnusedAssets();
			}

			TextLog.writeLine(TLogType.ltLog, "CancellableWaiting.ClearInstance");
		}
	}
}
