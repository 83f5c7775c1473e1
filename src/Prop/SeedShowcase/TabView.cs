/*
 * Drives one tab toggle whose effect object is shown only while on; turning it on runs the tab's
 * click action. UpdateView applies the initial state before the listener and action are set, so a
 * fresh tab shows its initial effect without invoking the action.
 */
using System.Threading.Tasks;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Prop.SeedShowcase
{
    public class TabView : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Text textName;
        [SerializeField]
        private GameObject fxPrefab;
        [SerializeField]
        private GameObject fxParent;
        private System.Action _onClick;

        public Task UpdateView(string tabName, System.Action onClick, bool isToggleOn)
        {
            // Each call spawns another effect instance under fxParent.
            Instantiate(fxPrefab, fxParent.transform);
            OnToggleValueChanged(isToggleOn);
            // The ToggleGroup found among the parents makes sibling tabs mutually exclusive.
            toggle.group = transform.GetComponentInParent<ToggleGroup>();
            toggle.onValueChanged.AddListener(OnToggleValueChanged);

            textName.text = tabName;
            _onClick = onClick;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler is called directly when the state will not change, because setting isOn to
        /// its current value raises no event; otherwise the value-changed event runs it.
        /// </summary>
        public void SetToggle(bool isOn, bool forceExcuteCallback = false)
        {
            if (toggle.isOn == isOn)
            {
                OnToggleValueChanged(isOn);
            }
            toggle.isOn = isOn;
        }

        public void SetToggleInteractable(bool interactable)
        {
            toggle.interactable = interactable;
        }

        private void OnToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                _onClick?.Invoke();
            }
            // fxParent visibility follows the toggle state, both on and off.
            fxParent.SetActive(isOn);
        }
    }
}
