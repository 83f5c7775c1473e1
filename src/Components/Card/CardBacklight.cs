/*
 * Makes a RawImage pulse its alpha between the alpha it started with and fadedOutAlpha, reading
 * the shared phase from CardBacklightController every frame so all backlights follow one rhythm.
 * Awake caches the components, Start records the original alpha and then drops to the faded value,
 * and Update does nothing while the image is disabled. beginWithOriginalAlpha flips which end of
 * the pulse a backlight starts from.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Card
{
    [RequireComponent(typeof(RawImage))]
    public class CardBacklight : MonoBehaviour
    {
        [Range(0, 1)]
        public float fadedOutAlpha = 0.5f;
        public bool beginWithOriginalAlpha;

        private RawImage _lightRenderer;
        private SpriteRenderer _lightSource;
        public Color color
        {
            get{ return _lightRenderer.color; }
            set { _lightRenderer.color = value; }
        }

        private float _originalAlpha;

        private void Awake()
        {
            _lightSource = GetComponent<SpriteRenderer>();
            _lightRenderer = GetComponent<RawImage>();
        }

        // Use this for initialization
        void Start()
        {
            // Read before the next line overwrites the alpha; later frames lerp back toward this
            // stored value.
            _originalAlpha = color.a;
            SetLightSourceAlpha(fadedOutAlpha);
        }

        private void OnEnable()
        {
            _lightRenderer.enabled = true;
        }

        private void SetLightSourceAlpha(float alpha)
        {
            Color color = this.color;
            color.a = alpha;
            this.color = color;
        }

        private void OnDisable()
        {
            _lightRenderer.enabled = false;
        }

        void Update()
        {
            if(!_lightRenderer.enabled)
            {
                return;
            }
            float current = CardBacklightController.Instance.GetAplha(_originalAlpha, fadedOutAlpha, beginWithOriginalAlpha);
            SetLightSourceAlpha(current);
        }
    }
}
