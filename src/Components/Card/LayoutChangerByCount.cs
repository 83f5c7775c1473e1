/*
 * Switches its area between two layouts by card count: minLayout for 5 or fewer cards or when
 * forced, defaultLayout otherwise. Before entry it only swaps the layout, because InCard reads the
 * layout after OnCardsPreIn; after removal it re-sorts when the layout changed. ForceMinLayout
 * returns the re-sort time, or 0 when nothing was switched.
 */
using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// 根据卡牌数量改变布局
    /// </summary>
    public class LayoutChangerByCount : CardAreaListener
    {
        public CardsLayout defaultLayout;
        public CardsLayout minLayout;

        public CardArea area;

        private bool forceMinLayout;

        public override void OnCardsPreIn(CardListObject currentCards, CardListObject inCards)
        {
            UpdateLayout();
        }

        public override void OnCardsOut(CardListObject currentCards, CardListObject outCards)
        {
            if (UpdateLayout())
            {
                area.ReSort(false);
            }
        }

        public float ForceMinLayout(bool force, bool switchNow = false)
        {
            forceMinLayout = force;
            if (switchNow && UpdateLayout())
            {
                return area.ReSort(false);
            }
            return 0;
        }

        /// <summary>
        /// 更改了返回true
        /// </summary>
        private bool UpdateLayout()
        {
            var layout = area.safeLayout as CardsLayout;

            // Count already includes incoming cards on entry, so 5 cards plus 1 new card selects
            // defaultLayout.
            var newLayout = (forceMinLayout || area.Cards.Count <= 5) ? minLayout : defaultLayout;
            if (layout != newLayout)
            {
                area.safeLayout = newLayout;
                return true;
            }

            return false;
        }
    }
}
