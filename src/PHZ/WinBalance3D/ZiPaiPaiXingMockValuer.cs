/*
 * Assigns cards a value from their position in a locally supplied list of card groups. Caculate
 * tags each card of current found in a group with its face value, a 1-based group id and a group
 * value that falls as the group index rises. InitPaiXingGroup sets the group list and Reset
 * empties it.
 */
using System.Collections.Generic;
using Components.Card;

namespace PHZ.WinBalance3D
{
    /// <summary>
    /// 字牌牌型集合价格计算器
    /// 前提:1本地模拟计算, 2遵从牌型排序(牌型顺序不变)
    /// </summary>
    public class ZiPaiPaiXingMockValuer : CardsValuer
    {
        public List<CardListObject> paiXingGroup = new List<CardListObject>();

        public override void Caculate(CardListObject current, CardListObject add)
        {
            foreach (var card in current)
            {
                for (var j = 0; j < paiXingGroup.Count; j++)
                {
                    // A card found in several groups keeps the values of the last matching group,
                    // because later matches overwrite.
                    if (paiXingGroup[j].Contains(card))
                    {
                        var cardValue = card.Value;
                        CardValue value=card.ValueInCards;
                        value.faceValue = cardValue;
                        value.groupId = j + 1;
                        // With 3 groups, j=0 gets groupValue 4, j=1 gets 3 and j=2 gets 2, so
                        // earlier groups rank higher.
                        value.groupValue = paiXingGroup.Count - j + 1;
                        card.ValueInCards = value;
                    }
                }
            }
        }

        public void InitPaiXingGroup(List<CardListObject> paiXingGroup)
        {
            // Stores the caller's list itself, so Reset's Clear also empties the caller's list.
            this.paiXingGroup = paiXingGroup;
        }

        public void Reset()
        {
            paiXingGroup.Clear();
        }
    }
}
