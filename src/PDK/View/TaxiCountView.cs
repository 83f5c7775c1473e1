/*
 * Shows one or two taxi icons for a count. The left icon shows for any count and the right icon
 * only for counts above 1, so a count of 0 or less still shows the left icon. Reset hides both
 * icons and the view.
 */
using Cheers;
using UnityEngine;

namespace PDK.View
{
    public class TaxiCountView : MonoBehaviour
    {

        public GameObject leftTaxi;
        public GameObject rightTaxi;

        public void PlayTaxiCount(int taxiCount)
        {
            leftTaxi.SetActive(true);
            if (taxiCount > 1)
            {
                rightTaxi.SetActive(true);
            }
            gameObject.SetActive(true);
        }
        [ClickMe]
        public void Reset()
        {
            leftTaxi.SetActive(false);
            rightTaxi.SetActive(false);
            gameObject.SetActive(false);
        }
        [ClickMe]
        private void PlayOneTaxi()
        {
            PlayTaxiCount(1);
        }

        [ClickMe]
        private void PlayTwoTaxi()
        {
            PlayTaxiCount(2);
        }
    }

}
