/*
 * Static wrappers that hand additive scene load and unload requests to SceneLoader.Instance and
 * return its AsyncOperation.
 */
using UnityEngine;
using UniRx;

namespace Components.SceneHelper
{
	public class SceneAdditiveLoader
	{
		private const string TAG = "#SceneLoader# ";

		public static AsyncOperation Load(SceneType s, bool isAsync = false) {
			return SceneLoader.Instance.LoadAdditive (s, isAsync);
		}

		public static AsyncOperation Unload(int id, bool isAsync = false) {
			return SceneLoader.Instance.Unload (id, isAsync);
		}
    }
}
