/*
 * Creates, shows, hides or removes one instance of a prefab when a Model with a matching id
 * arrives. A model with instantiate true creates the instance on first use and then sets its
 * active state. A model with instantiate false destroys the instance.
 */
using UnityEngine;
using GameBase.Net.Protocols.Msg.Events;
using Common.GameEvents;
using GameBase;
using Object = UnityEngine.Object;

namespace Components
{
    public class ModelingViewPlacer : ModelingViewInTime<ModelingViewPlacer.Model>
    {
        [EventQueueMessage("", "game", Channel = "game")]
        public class Model
        {
            public bool instantiate;
            public bool active;
            public string id;
        }

        /// <summary>
        /// Only models whose id equals this value are handled.
        /// </summary>
        [SerializeField] private string id;
        [SerializeField] private ModelingViewRegHelper ModelingViewPrefab;
        [SerializeField] private Transform PlaceParent;

        private GameObject m_instanceView;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (model.id != id) return;
            if (model.instantiate)
            {
                if (m_instanceView == null)
                {
                    // If the prefab does not register itself in Awake, the new instance is
                    // registered here.
                    var view = Instantiate(ModelingViewPrefab);
                    if (!view.IsAutoRegister)
                    {
                        view.Register();
                    }
                    if (PlaceParent != null)
                    {
                        // The local transform is set after parenting, so it is relative to
                        // PlaceParent when one is given.
                        view.transform.parent = PlaceParent;
                    }
                    view.transform.localScale = ModelingViewPrefab.transform.localScale;
                    view.transform.localPosition = Vector3.zero;
                    view.transform.localRotation = ModelingViewPrefab.transform.localRotation;
                    m_instanceView = view.gameObject;
                }
                
                // Later instantiate models only toggle the existing instance.
                m_instanceView.SetActive(model.active);
            }
            else
            {
                if (m_instanceView != null)
                {
	                Object.Destroy(m_instanceView);
					// Reset so that a later instantiate creates a fresh instance.
					m_instanceView = null;
                }
            }
        }
    }
}
