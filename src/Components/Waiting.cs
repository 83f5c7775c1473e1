/*
 * Keeps one waiting overlay in a static field. CreateInstance builds it from the Waiting popup
 * prefab on the first call and otherwise only updates the message, hiding the text backing when
 * the message is empty. ClearInstance destroys it and unloads unused assets.
 */
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace Components
{
	public class Waiting : MonoBehaviour
	{
		public Text TextMessage;
		public Image TextBack;

		private static Waiting g_Instance;

		/// <summary>
		/// Clears the static field only when this object is the current instance.
		/// </summary>
		private void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}

		public static void CreateInstance(string text)
		{
			if (g_Instance == null)
			{
				g_Instance = PopupConfig.Instance.InstantiatePopup(PopupConfig.GetPopupPrefabName(SystemPopup.Waiting)).GetComponent<Waiting>();
			}

			g_Instance.TextMessage.text = string.IsNullOrEmpty(text) ? "" : text;
			g_Instance.TextBack.gameObject.SetActive(!string.IsNullOrEmpty(text));
			TextLog.writeLine(TLogType.ltLog, "Waiting.CreateInstance");
		}

		public static void ClearInstance()
		{
			if (g_Instance != null)
			{
				Destroy(g_Instance.gameObject);
				g_Instance = null;
				Resources.UnloadUnusedAssets();
			}

			TextLog.writeLine(TLogType.ltLog, "Waiting.ClearInstance");
		}
	}
}
