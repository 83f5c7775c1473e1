/*
 * Rotates the target while the pointer drags: vertical drag turns it about X and horizontal drag
 * about Y, scaled by rotateSpeed. With the default (0, 0.1), a 20-pixel drag to the right turns it
 * by -2 degrees about Y.
 */
using Components.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Components
{
	/// <summary>
	///     用于处理拖动事件方式 旋转的组件
	/// </summary>
	public class DragRotate : MonoBehaviour, IDragHandler
	{
		[AllowNone]
		public Transform target;

		[SerializeField]
		private Vector2 rotateSpeed = new Vector2 (0, 0.1f);

		public void OnDrag (PointerEventData eventData)
		{
			target.Rotate (-rotateSpeed.x * eventData.delta.y, -rotateSpeed.y * eventData.delta.x, 0);
		}
	}
}
