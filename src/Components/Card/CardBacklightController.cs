/*
 * Keeps one global breathing phase for card backlights, creating its own GameObject on first
 * access to Instance if none exists. Update advances a timer that wraps at breathDuration, and
 * GetAplha lerps between two alphas by the current ratio.
 */
using UnityEngine;

namespace Components.Card
{
    public class CardBacklightController : MonoBehaviour
    {
        public float breathDuration = 2f;

        private static CardBacklightController _instance;
        public static CardBacklightController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("CardBacklight Universal Controller").AddComponent<CardBacklightController>();
                }
                return _instance;
            }
        }

        [SerializeField]
        private float _currentDeltaRatio = 0;
        private float _breathTimeDelta = 0;

        void Start()
        {
            Reset();
        }

        public void Reset()
        {
            _currentDeltaRatio = 0;
        }

        private void Update()
        {
            // Unscaled time keeps the pulse running while Time.timeScale is changed or zero.
            _breathTimeDelta += Time.unscaledDeltaTime;
            if (_breathTimeDelta > breathDuration)
            {
                _breathTimeDelta = 0;
            }
            // With breathDuration 2, t=0.5 gives PingPong(0.25,0.5)=0.25 and ratio 0.5, t=1 gives
            // ratio 1, and t=1.5 gives PingPong(0.75,0.5)=0.25 and ratio 0.5, so the ratio goes 0
            // to 1 to 0 once per cycle.
            _currentDeltaRatio = (Mathf.PingPong(_breathTimeDelta / breathDuration, 0.5f) * 2);
        }

        public float GetAplha(float originalAlpha, float fadedOutAlpha, bool beginWithOriginalAlpha)
        {
            if (beginWithOriginalAlpha)
            {
                return Mathf.Lerp(originalAlpha, fadedOutAlpha, _currentDeltaRatio);
            }
            else
            {
                return Mathf.Lerp(fadedOutAlpha, originalAlpha, _currentDeltaRatio);
            }
        }
    }
}
