using System.Collections;
using UnityEngine;

namespace ViewComponents.Async
{
	/// <summary>
	/// The hidden object whose coroutines carry the awaited yield instructions; made again when a
	/// scene change or reset has destroyed it.
	/// </summary>
	public class AsyncRunner : MonoBehaviour
	{
		static AsyncRunner s_Instance;

		public static AsyncRunner Instance
		{
			get
			{
				if (s_Instance == null)
				{
					var go = new GameObject("AsyncRunner");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<AsyncRunner>();
				}
				return s_Instance;
			}
		}

		public static Coroutine Run(IEnumerator routine)
		{
			return Instance.StartCoroutine(routine);
		}
	}
}
