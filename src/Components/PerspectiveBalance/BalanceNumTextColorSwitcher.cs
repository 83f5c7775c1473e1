/*
 * Copies the vertical gradient of one of two reference Text objects onto a number text, choosing
 * by the sign of the value.
 */
using Mahjong;
using Common;
using Components.Cam;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.PerspectiveBalance
{
    public class BalanceNumTextColorSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Text positiveColorText;
        [SerializeField]
        private Text negativeColorText;

        public void SwitchTextColor(Text numText, long num)
        {
            // Only values above zero count as positive, so zero takes the negative colours.
            bool isPositive = (num > 0);
            SwitchTextColor(numText, isPositive);
        }

        public void SwitchTextColor(Text numText, bool isPositive)
        {
            TextVerticalGradientColor.CopyVerticalGradientColor(isPositive? positiveColorText : negativeColorText, numText);
        }
    }
}
