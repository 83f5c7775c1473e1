/*
 * Groups an SDH hand so that host cards come first as group 0, and the other suits follow in
 * groups that stay contiguous once the host suit drops out. Within a group, cards are ordered by
 * the position of their number in hostPoints. Cards not in that list come after the listed ones
 * and are ordered by descending point. On equal points the host-colour card comes first.
 */
using UnityEngine;

using System;
using Components.Card;
using Common.Card;
using ChinesePokerAI;

namespace Common.Card.SDH
{
	public class SDHCardListSprite : GroupCardListSprite
	{
		[SerializeField]
		global::SDH.HostInfo hostInfo;

		public override int Group (CardSpriteBase card)
		{



			if (hostInfo.IsHost ((TCardNo)card.Value))
				return 0;
			TCardColor color = CardsCommon.cardNoToCardColor [card.Value];
			switch (color) {
			case TCardColor.ccSpade:
				return 1;
			case TCardColor.ccHeart:
				// With host colour spade, hearts are 1, clubs 2 and diamonds 3. With host colour
				// joker, spades are 1, hearts 2, clubs 3 and diamonds 4.
				return hostInfo.hostColor != TCardColor.ccSpade ? 2 : 1;
			case TCardColor.ccClub:
				return hostInfo.hostColor != TCardColor.ccSpade && hostInfo.hostColor != TCardColor.ccHeart ? 3 : 2;
			case TCardColor.ccDiamond:
				return hostInfo.hostColor != TCardColor.ccJoker ? 3 : 4;
			}
			// Any colour outside the four suits lands in the last group.
			return 5;


		}

		protected override int InnerGroupCompare (CardSpriteBase card1, CardSpriteBase card2)
		{
			
			if (card1.Value == card2.Value) {
				return 0;
			}
			int point1 = card1.Point;
			int point2 = card2.Point;
			if (point1 == point2) {

				if (CardsCommon.cardNoToCardColor [card1.Value] == hostInfo.hostColor) {
				
					return -1;

				}
				if (CardsCommon.cardNoToCardColor [card2.Value] == hostInfo.hostColor) {

					return 1;

				}
				return (int)CardsCommon.cardNoToCardColor [card2.Value]
				- (int)CardsCommon.cardNoToCardColor [card1.Value];
			}
			// Two listed cards are ordered by lower index first, and a listed card beats an
			// unlisted one. With both unlisted, higher point comes first.
			int index1 = Array.IndexOf (hostInfo.hostPoints ,CardsCommon.cardNoToUCardNo [card1.Value]);	
			int index2 = Array.IndexOf (hostInfo.hostPoints ,CardsCommon.cardNoToUCardNo [card2.Value]);	
			if (index1 != -1 && index2 != -1) {

				return index1- index2;
			}
			if (index1 == -1 && index2 == -1) {
				return point2 - point1;
			}
			return index1 == -1 ? 1 : -1;
		}
    }
}
