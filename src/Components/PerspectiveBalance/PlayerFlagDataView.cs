/*
 * Shows a balance flag only when the incoming data carries the flag this view is configured for.
 * It writes the number with a sign and colour, and switches on the one toggle object matching that
 * number.
 */
using Components.Attributes;
using Components.Balance;
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Components.PerspectiveBalance
{
    public class PlayerFlagDataView : MonoBehaviour
    {
        public PlayerFlag flag;
        [SerializeField, AllowNone]
        private Text numText;
        [SerializeField, AllowNone]
        private BalanceNumTextColorSwitcher textColorSwitcher;
        [SerializeField]
        private GameObject[] toggleGameObjects;

        public virtual void Show(PlayerFlagData flagData)
        {
            if (flag == flagData.flag)
            {
                gameObject.SetActive(true);
                if(numText != null)
                {
                    // Zero prints as 0 with no sign; 4 prints +4 and -2 prints -2.
                    numText.text = flagData.num.ToString("+#;-#;0");
                    if(textColorSwitcher != null)
                    {
                        textColorSwitcher.SwitchTextColor(numText, flagData.num);
                    }
                }

                if (toggleGameObjects != null)
                {
                    toggleGameObjects.ForEach((go, index) =>
                    {
                        // The number doubles as an index: num 2 turns on only the third object,
                        // and a number outside the array leaves all of them off.
                        var isOn = index == flagData.num;
                        go.SetActive(isOn);
                    });
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
