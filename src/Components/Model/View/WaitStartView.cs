/*
 * Shows the waiting panel root when WaitStartModel is on, hiding each listed object, and reverses
 * both when it is off. It starts in the off state.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618
namespace Components.Model.View
{
    public class WaitStartView : ModelingViewInTime<WaitStartModel>
    {
        protected void Start()
        {
            UpdateModel(new WaitStartModel(false));
        }

        protected override void UpdateModel(WaitStartModel model, ref float timeTaken)
        {
            // An empty message leaves the previous text in place.
            if (!string.IsNullOrEmpty(model.message) && _txtMessage != null)
            {
                _txtMessage.text = model.message;
            }
            _root.SetActive(model.isOn);
            foreach (var o in _hideObjects)
            {
                // Null entries in the hide list are skipped.
                if (o != null)
                {
                    o.gameObject.SetActive(!model.isOn);
                }
            }
        }

        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private Text _txtMessage;
        [SerializeField]
        private GameObject[] _hideObjects;
    }
}
#pragma warning restore 0618
