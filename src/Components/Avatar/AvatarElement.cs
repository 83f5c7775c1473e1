/*
 * Holds the root bone name and the list of bone names for one avatar part.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Components.Avatar
{
	public class AvatarElement : MonoBehaviour
	{
		public string rootBone;
		public List<string> boneNames = new List<string>();
	}
}
