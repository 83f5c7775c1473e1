using System;
using Components.Card;
using Components.Card.Updater;
using GameBase;
using UnityEngine;

namespace SITUAN.View
{
	/// <summary>
	/// Plays a seat's shown hand (liang-pai) on the table the first time it is shown.
	/// </summary>
	public class ShowHandCardView : MonoBehaviour
	{
		/// <summary>
		/// The seat and its voice's sex, and the layout change and card move that lay its hand open.
		/// </summary>
		[Serializable]
		[EventQueueMessage("", "game", Channel = "game")]
		public class Model
		{
			public CardCmds cardCmds;
			public LayoutChangerModel layoutChangerModel;
			public TSeatType seat;
			public TSex sex;
			public bool isHistory;
		}
	}
}
