/*
 * Renders one BalanceItem as its name followed by the signed count, and tints the text by the
 * count's sign when a colour switcher is assigned.
 */
using Components.Cam;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.PerspectiveBalance
{
    public class BalanceItemView : MonoBehaviour
    {
        [SerializeField]
        private FlagView showText;

        [SerializeField]
        private BalanceNumTextColorSwitcher colorSwitcher;

        /// <summary>
        /// Always prints a sign: name Gold with 5 shows "Gold +5", -3 shows "Gold -3", and 0 shows
        /// "Gold +0".
        /// </summary>
        private const string showFormat = "{0} {1:+#;-#;+0}";

        public void Show(BalanceItem item)
        {
            showText.Show(string.Format(showFormat, item.name, item.count), false);
            if(colorSwitcher != null)
            {
                colorSwitcher.SwitchTextColor(showText.txtInfo, item.count);
            }
        }
    }
}
