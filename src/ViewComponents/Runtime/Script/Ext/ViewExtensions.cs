using UnityEngine;
using UnityEngine.Events;

namespace ViewComponents.Runtime.Script.Ext
{
	public static class ViewExtensions
	{
		/// <summary>
		/// Makes the callback the event's only (script-added) listener.
		/// </summary>
		public static void SetListener(this UnityEvent unityEvent, UnityAction callback)
		{
			unityEvent.RemoveAllListeners();
			unityEvent.AddListener(callback);
		}

		public static void SetListener<T>(this UnityEvent<T> unityEvent, UnityAction<T> callback)
		{
			unityEvent.RemoveAllListeners();
			unityEvent.AddListener(callback);
		}

		/// <summary>
		/// Reads an inspector reference as T: the object itself when it is a T, else the first T
		/// component on its GameObject; null when there is none (or the object is missing).
		/// </summary>
		public static T ParseComponent<T>(this Object obj) where T : class
		{
			if (obj == null)
			{
				return null;
			}
			if (obj is T t)
			{
				return t;
			}
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null)
			{
				return null;
			}
			var found = go.GetComponent(typeof(T));
			return found == null ? null : found as T;
		}
	}
}
