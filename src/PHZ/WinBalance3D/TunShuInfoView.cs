/*
 * Shows a Tun count with one of two unit labels and the ZiMo markers, then activates the view and
 * plays its animation. Clear hides the view and every marker.
 */
using Components.UIAnimation;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ.WinBalance3D
{
    public class TunShuInfoView : MonoBehaviour
    {
        public GameObject UnitTun;
        public GameObject UnitDuo;
        public Text TunCount;
        public GameObject[] goZimo;

        public UIAnimationInOutPlaylist Anim;

        public void UpdateTunCount(int count, string unit, bool isZiMo)
        {
            SetUnit(unit);
            TunCount.text = count.ToString();
            SetZiMoFlag(isZiMo);
            gameObject.SetActive(true);
            Anim.PlayIn();
        }

        private  void SetUnit(string unit)
        {
            // Only the exact string "舵" selects UnitDuo. Any other unit, including null, shows
            // UnitTun.
            bool isDuo = unit == "舵";
            UnitDuo.SetActive(isDuo);
            UnitTun.SetActive(!isDuo);
        }
        private  void SetZiMoFlag(bool isZiMo)
        {
            // Null slots in goZimo are skipped, so the array may contain unused entries.
            foreach (var go in goZimo)
            {
                if (go != null)
                {
                    go.SetActive(isZiMo);
                }
            }
        }
        public void Clear()
        {
            gameObject.SetActive(false);
            foreach (var go in goZimo)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            }
            Anim.PlayOut();
        }
    }
}
