/*
 * Extends the timed effect so that Init can swap the image's sprite, chosen by the "sprite"
 * argument from a serialized key-to-sprite table.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
	public class ActionSpriteFx : ActionFx
	{
		[Serializable]
		public class SpriteInfo
		{
			public string key;
			public Sprite sprite;
		}

		[SerializeField]
		private Image _variableImage;

		[SerializeField]
		private SpriteInfo[] _spriteMap;

		public override void Init(Hashtable args)
		{
			base.Init(args);

			if (!args.ContainsKey("sprite"))
				return;

			var spriteKey = args["sprite"].ToString();
			foreach (var m in _spriteMap)
			{
				// Keys match without regard to case and the first match wins. With no match the
				// sprite stays unchanged and an error is logged.
				if (m.key.Equals(spriteKey, StringComparison.OrdinalIgnoreCase))
				{
					this._variableImage.sprite = m.sprite;
					return;
				}
			}
			DebugWrapper.LogErrorFormat("[ActionSpriteFx]{0}: 没有找到sprite key '{1}'", name, spriteKey);
		}
	}
}
