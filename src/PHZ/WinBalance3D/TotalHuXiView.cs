/*
 * Shows the HuXiTotalCount of a TWinPaiXing in its label, activates the view and plays its
 * in-animation. Clear hides it and plays the out-animation.
 */
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ.WinBalance3D
{
    public class TotalHuXiView : MonoBehaviour
    {
        public Text TotalHuXiCount;

        public UIAnimationInOutPlaylist UIAnimation;

        public void UpdateWinPaiXing(TWinPaiXing data)
        {
            TotalHuXiCount.text = data.HuXiTotalCount.ToString();
            gameObject.SetActive(true);
            UIAnimation.PlayIn();
        }
        public void Clear()
        {
            gameObject.SetActive(false);
            UIAnimation.PlayOut();
        }
    }
}
