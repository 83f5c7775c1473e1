/*
 * Binds a Slider and a Text to a GridClipper: each clip update sets the slider's range, its value
 * and the progress text, and a slider change feeds a rounded count back to the clipper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Components.UI
{
    public class GridClippingTester : MonoBehaviour
    {
        [SerializeField]
        private GridClipper _clipper;

        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private Text _progress;

        private void Awake()
        {
            _clipper.onClipUpdated += UpdateSlider;
        }

        private void UpdateSlider(int clippedCount, int totalCount) {
            _slider.minValue = 0;
            _slider.maxValue = totalCount;
            _slider.value = clippedCount;
            _progress.text = string.Format("{0}/{1}", clippedCount, totalCount);
        }


        public void OnSliderValueChanged() {
            // The slider value is rounded to a whole piece count; SetClippedCount clamps values
            // that fall out of range.
            int value = Mathf.RoundToInt(_slider.value);
            _clipper.SetClippedCount(value);
        }
    }

}
