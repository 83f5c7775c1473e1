/*
 * A serializable quick-chat phrase made of an id, display text and an animation key.
 */
using UnityEngine;

namespace Common
{
	[System.Serializable]
	public class TrashTalk {
		public string id;
		public string text;
        public string anim_key;
	}
}
