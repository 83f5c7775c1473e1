/*
 * On PC builds, turns IME composition off while the attached Selectable is selected and restores
 * the earlier mode on deselect; on other platforms the component removes itself in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

namespace Components.Login
{
    [RequireComponent(typeof(Selectable))]
    public class BanIMEOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        private IMECompositionMode oldImeMode;

        void Start()
        {
            if(!FeatureConfig.IsPC)
            {
                Destroy(this);
            }
        }

        IEnumerator BanIME()
        {
            // The switch to Off happens one frame after selection, not during OnSelect.
            yield return null;
            Input.imeCompositionMode = IMECompositionMode.Off;
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Saved before the coroutine runs, so OnDeselect restores the mode that was active
            // before selection rather than Off.
            oldImeMode = Input.imeCompositionMode;
            StartCoroutine(BanIME());
        }
        public void OnDeselect(BaseEventData eventData)
        {
            Input.imeCompositionMode = oldImeMode;
        }

    }
}
