/*
 * Sorts a hand of card sprites by a group number that each subclass defines, lowest group first,
 * and within a group by descending card value. A sort method registered for the current sort type
 * replaces this order when one exists, and a sort type of None leaves the list untouched. After
 * sorting, the sibling indexes are refreshed so the display order follows the list. CalcGroupCount
 * counts the distinct groups in the hand.
 */
using UnityEngine;
using System.Collections.Generic;
using Components.Card;

namespace Common.Card{
	public abstract  class GroupCardListSprite : CardListSprite
	{
		public abstract int Group (CardSpriteBase card);

		protected virtual int GroupCompare (CardSpriteBase card1 , CardSpriteBase card2)
		{
			return  Group (card1) - Group (card2);
		}

		protected virtual int InnerGroupCompare (CardSpriteBase card1 , CardSpriteBase card2)
		{
			// Subtracting card1 from card2 puts higher values first.
			return  card2.Value - card1.Value;
		}

		int Compare (CardSpriteBase x , CardSpriteBase y)
		{
			int cmp = GroupCompare (x, y);
			if (cmp != 0)
				return cmp;
			cmp = InnerGroupCompare (x, y);
			return cmp;

		}

		public override void SortCard ()
		{
			if (SortType == SortUtility<CardSpriteBase>.SortType.None) {
				return;
			}
			var sortMehod = SortUtility<CardSpriteBase>.GetSortMethod (SortType);
			if (sortMehod != null) {
				sortMehod.Sort (Cards);
			} else {


				Cards.Sort (Compare);

			}


			UpdateSiblingIndex ();
		}


        public int CalcGroupCount ()
        {
            HashSet<int> outSet = new HashSet<int>();
            foreach (var card in Cards)
            {
                int group = Group(card);
                if (!outSet.Contains(group))
                {
                    outSet.Add(group);
                }
            }
            return outSet.Count;
        }

		
	}

}
