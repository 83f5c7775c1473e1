/*
 * Spawns a SelectPlayerModelingView under the root canvas and pins it by its top-left corner, 150
 * units right and 100 down.
 */
using Components.UI.PlayerList;
using UnityEngine;

namespace Components.Test
{
	public class TestPlayerList : MonoBehaviour
	{
		[SerializeField]
		private SelectPlayerModelingView prefab;

		public void OnClickTest()
		{
			var pv = GameObject.Instantiate(prefab, transform.GetRootCanvas().transform, false);
			var pvRect = pv.GetComponent<RectTransform>();
			pvRect.anchorMin = Vector2.up;
			pvRect.anchorMax = Vector2.up;
			pvRect.pivot = Vector2.up;
			pvRect.anchoredPosition = new Vector2(150, -100);
		}
	}
}
