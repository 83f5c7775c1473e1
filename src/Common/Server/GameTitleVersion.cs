/*
 * Shows the title sprite configured for a game sign together with that game's version text. Clear
 * blanks both.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Common.Server{
	public class GameTitleVersion : MonoBehaviour {
		[System.Serializable]
		public struct GameTitleCfg
		{
			public string GameSign;
			public Sprite TitleSprite;
		}

		[SerializeField]
		private List<GameTitleCfg> TitleCfgs;
		[SerializeField]
		private Image m_TitleImg;
		[SerializeField]
		private Text m_VersionTxt;

		public void Init(GameConfig.ConfigItem cfg)
		{
			// With no matching sign, Find returns a default entry, so the sprite becomes null.
			GameTitleCfg g = TitleCfgs.Find(c => c.GameSign == cfg.GameSign);
			m_TitleImg.sprite = g.TitleSprite;
			m_VersionTxt.text = cfg.Version.ToString();
		}

		public void Clear()
		{
			m_TitleImg.sprite = null;
			m_VersionTxt.text = string.Empty;
		}
	
	}
}
