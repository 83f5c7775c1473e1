/*
 * Applies named preset positions to a transform, in world or local space depending on isLocal.
 * Only the axes whose mask flags are set are overwritten.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Components
{
	/// <summary>
	///     用于快速编辑设置initPosition的组件
	/// </summary>
	public class PositionSetter : MonoBehaviour
	{
		/// <summary>
		/// This field hides the inherited transform property, so Apply moves whatever transform is
		/// assigned here.
		/// </summary>
		public Transform transform;
		public bool isLocal = false;

		public Position[] positions;

		public void Apply (string name)
		{
			// The first preset with a matching name wins; an unknown name leaves the transform
			// unchanged.
			var pos = positions.FirstOrDefault (x => x.name == name);
			if (pos == null)
			{
				return;
			}

			var po = isLocal ? transform.localPosition : transform.position;
			// Example: current (1,2,3) with preset (5,6,7) and y off gives (5,2,7).
			if (pos.x)
			{
				po.x = pos.position.x;
			}

			if (pos.y)
			{
				po.y = pos.position.y;
			}

			if (pos.z)
			{
				po.z = pos.position.z;
			}

			if (isLocal)
			{
				transform.localPosition = po;
			}
			else
			{
				transform.position = po;
			}
		}

		[Serializable]
		public class Position
		{
			public string name;
			public Vector3 position;

			[HeaderAttribute ("Mask")]
			public bool x = true;

			public bool y = true;
			public bool z = true;
		}
	}
}
