/*
 * Wraps a Unity Button with a label Text and a UITapCapture for press and release events. It
 * offers a single-listener helper and a text setter that also controls whether the button is
 * visible. In Awake, an `eventAlphaThreshold` in [0, 1) becomes the image's
 * alphaHitTestMinimumThreshold, so more transparent pixels do not take clicks; the default -1
 * leaves it unchanged.
 */
using UnityEngine;
using Components.Attributes;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace Components.UI
{
    // Button
    [AllowNone]
    [Obsolete("请使用FlagView")]
    public class ButtonView : MonoBehaviour
    {
        [SerializeField]
        private float eventAlphaThreshold = -1.0f;
        public Button button;
        [SerializeField]
        Text textBtn;

        public Button.ButtonClickedEvent onClick
        {
            get { return button.onClick; }
        }
        /// <summary>
        /// Removes all existing listeners before adding, so the callback ends up as the only
        /// listener added through code.
        /// </summary>
        public void SetSingleListener(UnityAction callback)
        {
            onClick.RemoveAllListeners();
            onClick.AddListener(callback);
        }

        [SerializeField] UITapCapture onTap;
        public UITapCapture onTapEvents
        {
            get { return onTap; }
        }

        #region public func

        /// <summary>
        /// A null or empty value hides the button and leaves the old label in place. Any other
        /// value shows the button and sets the label.
        /// </summary>
        public string text
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    gameObject.SetActive(false);
                else
                {
                    gameObject.SetActive(true);
                    textBtn.text = value;
                }
            }


        }

        public bool show
        {
            set => gameObject.SetActive(value);
        }

        #endregion

        #region MonoBehavior
        void Awake()
        {
            if (this.eventAlphaThreshold >= 0.0f && this.eventAlphaThreshold < 1.0f)
            {
                this.button.image.alphaHitTestMinimumThreshold = this.eventAlphaThreshold;
            }
        }
        #endregion
    }
} // NS
