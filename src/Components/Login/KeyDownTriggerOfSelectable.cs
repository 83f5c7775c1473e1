/*
 * On PC builds, invokes onKeyDown when any listed key goes down in a frame while this GameObject
 * is the EventSystem's current selection; elsewhere it destroys itself in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

namespace Components.Login
{
    [RequireComponent(typeof(Selectable))]
    public class KeyDownTriggerOfSelectable : MonoBehaviour
    {
        public KeyCode[] keys;
        public UnityEvent onKeyDown;

        void Start()
        {
            if (!FeatureConfig.IsPC)
            {
                Destroy(this);
            }
        }

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                return;
            }

            // Any stops at the first key found down, so onKeyDown fires at most once per frame.
            if (keys.Any(x => Input.GetKeyDown(x)))
            {
                onKeyDown.Invoke();
            }
        }
    }
}
