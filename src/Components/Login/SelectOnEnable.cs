/*
 * On PC, selects the attached Selectable each time the object is enabled; elsewhere the component
 * removes itself in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components.Login
{
	[RequireComponent(typeof(Selectable))]
	public class SelectOnEnable : MonoBehaviour
	{
		void Awake()
		{
			if (!FeatureConfig.IsPC)
			{
				Destroy(this);
			}
		}

		private void OnEnable()
		{
			GetComponent<Selectable>().Select();
		}
	}
}
