using System;
using ChinesePokerAI;
using Components.Card;
using GameBase;

namespace SITUAN.View
{
	/// <summary>
	/// Sets up picking cards in one card area (the player's own hand, or the partner's it controls):
	/// whether cards can be picked, the confirm and pass (cancel) buttons, the advisors that suggest
	/// cards, the validator of a pick and the selector that gets the confirmed cards (null for a pass).
	/// </summary>
	[Serializable]
	[EventQueueMessage("", "game", Channel = "game")]
	public struct CardAreaSelectorModel
	{
		public CardAreaType cardArea;
		public int cardAreaIndex;
		public CardAction action;

		public bool canSelect;
		public bool showCancel;
		public bool showConfirm;
		public Advisor advisor;
		public Advisor advisorOfCancel;
		public Func<TCardNo[], bool> validator;
		public Action<TCardNo[]> selector;
		/// <summary>
		/// Picked cards are put back when the area stops being selectable.
		/// </summary>
		public bool unPickCardsWhenUnSelectable;
		public bool banInteract;
	}
}
