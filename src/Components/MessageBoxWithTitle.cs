/*
 * A MessageBox that also writes the given title into TextTitle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components {
	public class MessageBoxWithTitle : MessageBox {
		public Text TextTitle;

		protected override void SetContent(string text, string title = "") {
			base.SetContent(text, title);
			this.TextTitle.text = title;
		}
	}
}
