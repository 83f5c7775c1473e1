/*
 * Identifies one card area as a pair of area type and index, with the index defaulting to 0.
 */
using ChinesePokerAI;
using Components;
using GameBase;
using ScripCardType;
using SDH;
using System;
using UnityEngine;

namespace Components.Card {
	[Serializable]
	public struct CardAreaId {
		public CardAreaType type;
		public int idx;

		public CardAreaId(CardAreaType type, int idx = 0) {
			this.type = type;
			this.idx = idx;
		}
	}
}
