/*
 * Shows one MingTang entry: its friendly name, if a name label is set, and the sum of its base and
 * added fan counts. It then activates the view and plays the in-animation. Clear hides it and
 * plays the out-animation.
 */
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ.WinBalance3D
{
    public class MingTangInfoItemView : MonoBehaviour
    {
        public Text MingTangTypeName;
        public Text Count;

        public UIAnimationInOutPlaylist UIAnimation;

        public void UpdateMingTangInfo(TSingleMingTangInfo data)
        {
            if(MingTangTypeName != null)
            {
                MingTangTypeName.text = MapMingTang.FriendlyName(data.MingTangType);
            }
            // For example, BaseFanCount 2 with the AddFanCount of 0 that
            // TSingleMingTangInfo.Unpack leaves shows 2.
            Count.text = (data.BaseFanCount + data.AddFanCount).ToString();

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
