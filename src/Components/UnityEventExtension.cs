using UnityEngine.Events;

namespace Components
{
	public static class UnityEventExtension
	{
		/// <summary>
		/// Makes the callback the event's only listener.
		/// </summary>
		public static void SetEvent(this UnityEvent unityEvent, UnityAction callback)
		{
			unityEvent.RemoveAllListeners();
			unityEvent.AddListener(callback);
		}
	}
}
