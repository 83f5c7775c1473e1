/*
 * Defines the game-channel message that tells the card view to move cards between areas, either as
 * a list of CardMove steps or as a reset, plus CardAreaArray, the serialized per-type list of
 * areas. Constructors wrap single moves into arrays. InsertArea splits each move into hops through
 * intermediate areas and regroups them, so each returned command holds one hop of every move.
 */
using ChinesePokerAI;
using GameBase;
using System;
using System.Text;
using UnityEngine;

namespace Components.Card {
	[Serializable]
	[EventQueueMessage(Channel = "game")]
	public class CardCmds {

		public bool isHistory;
		public CardMove[] moves;
		public bool reset;
		public Action<ICardObject[], CardAction> onCardsIn;
		public Action onStart;

		public override string ToString() {
			var sb = new StringBuilder();
			if (reset) {
				return "CardCmds[reset]";
			}
			for (int i = 0; i < moves.SafeLength(); ++i) {
				sb.AppendFormat("CardCmds{2}[{0}]: {1}\n", i, moves[i], isHistory ? "[history]" : "");
			}
			return sb.ToString();
		}

		public CardCmds() { }

		public CardCmds(CardMove[] moves, bool isHistory = false, Action<ICardObject[], CardAction> onCardsIn = null) {
			this.isHistory = isHistory;
			this.moves = moves;
			this.onCardsIn = onCardsIn;
		}

		public CardCmds(CardMove move, bool isHistory = false, Action<ICardObject[], CardAction> onCardsIn = null)
			: this(new[] { move }, isHistory, onCardsIn) { }

		public CardCmds(CardAreaType src, int srcIndex, TCardNo[] cards, CardAction action, CardAreaType dest, int destIndex, bool isHistory = false, Action<ICardObject[], CardAction> onCardsIn = null)
			: this(new CardMove(src, srcIndex, cards, action, dest, destIndex), isHistory, onCardsIn) { }

		public CardCmds SelectMove(int idx) {
			return new CardCmds(moves[idx], isHistory);
		}

		/// <summary>
		/// For ids [A] and moves m0,m1, cmds[0] holds m0 and m1 going src to A and cmds[1] holds
		/// them going A to dest; null moves give commands with empty move arrays.
		/// </summary>
		public CardCmds[] InsertArea(params CardAreaId[] ids) {
			var mvLen = moves == null ? 0 : moves.Length;
			var cmdLen = ids.Length + 1;
			var cmds = new CardCmds[cmdLen];
			for (int j = 0; j < cmdLen; ++j) {
				cmds[j] = new CardCmds(new CardMove[mvLen], isHistory);
			}
			for (int i = 0; i < mvLen; ++i) {
				var seg = moves[i].InsertArea(ids);
				for (int j = 0; j < cmdLen; ++j) {
					cmds[j].moves[i] = seg[j];
				}
			}
			return cmds;
		}

		/// <summary>
		/// Returns a copy flagged as history that shares the same moves array and callbacks.
		/// </summary>
		public CardCmds ForceFast() {
			return new CardCmds() {
				isHistory = true,
				moves = moves,
				reset = reset,
				onCardsIn = onCardsIn,
				onStart = onStart
			};
		}
	}

	[Serializable]
	public class CardAreaArray {
		public CardArea[] Array;
		public CardArea this[int index] {
			get { return Array[index]; }
			set { Array[index] = value; }
		}
		public CardAreaArray(int num) {
			Array = new CardArea[num];
		}
	}
}
