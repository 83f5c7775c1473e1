using System;
using UnityEngine.Events;

namespace Components
{
	public static class ActionExtension
	{
		/// <summary>
		/// The same callback as a UnityAction, for UI events; null stays null.
		/// </summary>
		public static UnityAction ToUnityAction(this Action action)
		{
			return action == null ? null : new UnityAction(action);
		}
	}
}
