/*
 * Describes one step that moves cards from a source area to a destination area with an action and
 * an info value. It also provides Format extensions that turn script card numbers into TCardNo
 * arrays. InsertArea splits a move into a chain of hops through given intermediate areas.
 */
using ChinesePokerAI;
using Components;
using GameBase;
using ScripCardType;
using SDH;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Components.Card {

	[Serializable]
	public struct CardMove {
		public CardAreaType src;
		public int srcIndex;
		public TCardNo[] cards;
		public int cardsInfo;
		public CardAction action;
		public CardAreaType dest;
		public int destIndex;

		public override string ToString() {
			// A null cards array is printed as all.
			return string.Format("{0}[{1}] => {2}[{3}] ({4}-{5}): {6}",
				src, srcIndex, dest, destIndex, action, cardsInfo,
				cards == null ? "all" : string.Join(",", cards.Select(c => (int)c)));
		}

		public CardMove(CardAreaType src, int srcIndex, TCardNo[] cards, CardAction action, CardAreaType dest, int destIndex, int cardsInfo = 0) {
			this.src = src;
			this.srcIndex = srcIndex;
			this.cards = cards.Format();
			this.cardsInfo = cardsInfo;
			this.action = action;
			this.dest = dest;
			this.destIndex = destIndex;
		}

		/// <summary>
		/// For ids [A, B], a move S to D becomes S to A, A to B and B to D, each hop carrying the
		/// same cards, info and action; with no ids it returns a one-element copy.
		/// </summary>
		public CardMove[] InsertArea(params CardAreaId[] ids) {
			var cmds = new CardMove[ids.Length + 1];
			for (int i = 0; i < cmds.Length; ++i) {
				if (i == 0) {
					cmds[i].src = src;
					cmds[i].srcIndex = srcIndex;
				} else {
					cmds[i].src = ids[i - 1].type;
					cmds[i].srcIndex = ids[i - 1].idx;
				}
				cmds[i].cards = cards;
				cmds[i].cardsInfo = cardsInfo;
				cmds[i].action = action;
				if (i == cmds.Length - 1) {
					cmds[i].dest = dest;
					cmds[i].destIndex = destIndex;
				} else {
					cmds[i].dest = ids[i].type;
					cmds[i].destIndex = ids[i].idx;
				}
			}
			return cmds;
		}
	}

    public static class CardInfoFormater
    {
        /// <summary>
        /// Returns the same array unchanged, so the constructor keeps the caller's reference.
        /// </summary>
        public static TCardNo[] Format(this TCardNo[] cards)
        {
            return cards;
        }
        public static TCardNo[] Format(this TScripCardNo card)
        {
            return new TCardNo[] { (TCardNo)card };
        }
        public static TCardNo[] Format(this TScripCardNo[] cards)
        {
            return Array.ConvertAll(cards, c => (TCardNo)c);
        }
        public static TCardNo[] Format(this List<TScripCardNo> cards)
        {
            return Format(cards.ToArray());
        }
    }
}
