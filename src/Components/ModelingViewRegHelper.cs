/*
 * Subscribes each ModelingView under this object, inactive ones included, whose AutoRegister flag
 * is set to the app-wide view-model bus. This happens in Awake when autoRegister is set. On
 * destroy, the same views are unsubscribed when autoUnregister is set.
 */
using System.Collections.Generic;
using Nornerio.Bamboo.PubSub;
using UnityEngine;
using GameBase;

namespace Components
{
    public class ModelingViewRegHelper : MonoBehaviour
    {
        [SerializeField] private bool autoRegister;
        [SerializeField] private bool autoUnregister;
        private IEnumerable<ModelingView> m_regViews;

        public bool IsAutoRegister => autoRegister;

        void Awake()
        {
            if (autoRegister)
            {
                this.Register();
            }
        }

        private void OnDestroy()
        {
            if (autoUnregister)
            {
                Unregister();
            }
        }

        public void Register()
        {
            // Keeps the found views, so Unregister removes this same set even if the children
            // change later.
            m_regViews = GetComponentsInChildren<ModelingView>(true);
            foreach (var regView in m_regViews)
            {
                if (regView.AutoRegister)
                {
                    App.viewModelPubsub.Subscribe(regView);
                }
            }
        }
        
        public void Unregister()
        {
            // Nothing has been registered yet, so there is nothing to remove.
            if (m_regViews == null)
            {
                return;
            }
            foreach (var regView in m_regViews)
            {
                if (regView.AutoRegister)
                {
                    App.viewModelPubsub.UnSubscribe(regView);
                }
            }
        }
    }
}
