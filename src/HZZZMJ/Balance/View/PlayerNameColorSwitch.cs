/*
 * Recolors one player name text by copying the vertical gradient from one of two reference texts,
 * chosen by whether that player is the selected one.
 */
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HZZZMJ.Balance.View
{
    /// <summary>
    /// 特效部分中，名字颜色在独立套装部分，在此进行控制
    /// 须注意，只控制吃胡方向特效组的名字颜色
    /// </summary>
    public class PlayerNameColorSwitch : MonoBehaviour
    {
        [SerializeField]
        private Text[] playerNameTexts;

        //选取特效，所点击玩家的名字所显示的颜色
        [SerializeField]
        private Text selfNameColorReferText;

        //选取特效，非点击玩家的名字所显示的颜色
        [SerializeField]
        private Text otherNameColorReferText;

        // 更改顶部、底部名字的颜色
        public void SetPlayerNameTextColor(int viewIndex, bool isSelf)
        {
            // viewIndex indexes playerNameTexts directly, so it must lie within that array's
            // bounds.
            Text playerName = playerNameTexts[viewIndex];
            TextVerticalGradientColor.CopyVerticalGradientColor(isSelf ? selfNameColorReferText : otherNameColorReferText, new Text[] { playerName });
        }
    }
}
