/*
 * A tap target in the 3D world. While enabled, it registers with App.worldSelector under the name
 * of its GameObject's layer. OnClick fires the stored callback only for a raycast hit that is not
 * over UI and whose collider's ITapDelegate is this component; pointer clicks also fire it.
 * SetInteractable toggles the whole GameObject, which registers or unregisters it through OnEnable
 * and OnDisable.
 */
using Components.WorldInput;
using UnityEngine;

namespace Components.ServerEvent.View
{
    public class TapDelegate : TapDelegateBaseView, IClickListener
    {
        private System.Action _callback;

        public override void SetTapHandler(System.Action callback)
        {
            _callback = callback;
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            _callback?.Invoke();
        }

        public override void SetInteractable(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public bool OnClick(bool hitted, UnityEngine.RaycastHit hit, bool isOverUI)
        {
            if (isOverUI || !hitted)
                return false;
            // GetComponent searches only the hit collider's own GameObject, so this component must
            // sit on the same GameObject as its collider.
            ITapDelegate tapDelegate = hit.collider.GetComponent<ITapDelegate>();
            if (this != tapDelegate)
                return false;
            _callback?.Invoke();
            return true;
        }

        private void OnEnable()
        {
            App.worldSelector.RegisterLayer(LayerMask.LayerToName(gameObject.layer), this);
        }

        private void OnDisable()
        {
            App.worldSelector.UnregisterLayer(LayerMask.LayerToName(gameObject.layer), this);
        }
    }

    public abstract class TapDelegateBaseView : MonoBehaviour, ITapDelegate, ITapSwitch
    {        
        public abstract void SetInteractable(bool enable);
        public abstract void SetTapHandler(System.Action callback);
    }
}
