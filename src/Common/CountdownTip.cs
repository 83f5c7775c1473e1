/*
 * Shows or hides a countdown hint label, using the fade effect when one is assigned and otherwise
 * toggling the GameObject. Each call returns early when the component is already in the requested
 * active state.
 */
using Components.Effects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Common
{
    public class CountdownTip : UIBehaviour
    {
        [SerializeField] Text _txtTip;
        [SerializeField] FadeInOutEffect _inOutFx;
        
        public string text { set { this._txtTip.text = value; } }

        public void Show()
        {
            if (this.isActiveAndEnabled)
                return;

            if (this._inOutFx != null)
            {
                this._inOutFx.FadeIn();
                return;
            }

            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!this.isActiveAndEnabled)
                return;

            if (this._inOutFx != null)
            {
                this._inOutFx.FadeOut();
                return;
            }

            this.gameObject.SetActive(false);
        }
    }
}
