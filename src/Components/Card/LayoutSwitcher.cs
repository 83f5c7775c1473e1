using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// Lets a click on a card area switch that area to its next layout (e.g. the base cards laid
    /// open, then closed again) and re-lays the cards.
    /// </summary>
    public class LayoutSwitcher : MonoBehaviour
    {
        [SerializeField]
        private CardArea area;
        [SerializeField]
        private CardsLayout[] layouts;

        private int index;

        public bool CanSwitch(CardArea cardArea)
        {
            return cardArea == area && layouts != null && layouts.Length > 1;
        }

        public void Switch()
        {
            index = (index + 1) % layouts.Length;
            area.safeLayout = layouts[index];
            area.ReSort(false);
        }
    }
}
