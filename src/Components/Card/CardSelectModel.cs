/*
 * Game-channel message that configures how the player may pick cards in one area. The first
 * constructor sets click mode, where each click reports a single card to clicker. The second sets
 * selection mode, with advisors that adjust the selection, a validator for the confirm button and
 * a selector for the result. onlyRefreshBanInteract makes the receiver update only banInteract.
 */
using System;
using GameBase;
using ChinesePokerAI;

namespace Components.Card
{
	[EventQueueMessage(Channel = "game")]
	public struct CardSelectModel
	{
		public CardAreaType cardArea;
		public int cardAreaIndex;
		public CardAction action;

		public bool clickMode;
		public Action<TCardNo> clicker;

		public bool canSelect;
		public bool canPass;
		public Advisor advisor;
		public Advisor advisorOfCancel;
		public Func<TCardNo[], bool> validator;
		public Action<TCardNo[]> selector;
		public bool banInteract;

		public bool onlyRefreshBanInteract;

		public CardSelectModel(CardAreaType cardArea, int cardAreaIndex, Action<TCardNo> clicker) : this()
		{
			this.cardArea = cardArea;
			this.cardAreaIndex = cardAreaIndex;
			this.clicker = clicker;
			clickMode = true;
		}

		public CardSelectModel(CardAreaType cardArea, int cardAreaIndex,
			bool canSelect, bool canPass,
			Advisor advisor, Advisor advisorOfCancel, Func<TCardNo[], bool> validator, Action<TCardNo[]> selector) : this()
		{
			this.cardArea = cardArea;
			this.cardAreaIndex = cardAreaIndex;
			this.canSelect = canSelect;
			this.canPass = canPass;
			this.advisor = advisor;
			this.advisorOfCancel = advisorOfCancel;
			this.validator = validator;
			this.selector = selector;
			clickMode = false;
		}

	}
}
