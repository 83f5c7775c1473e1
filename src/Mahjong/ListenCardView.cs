/*
 * Shows a button that toggles a listening state, driven by a Model. UpdateModel shows or hides the
 * whole object; when shown, it sets the two button objects and the local state from
 * model.isListening. OnClickBtn then flips that local state itself, calls the model's callback
 * with the new value, and calls GAImportRoom.TingPai with the same value. A click reads m_Model,
 * so UpdateModel must have run at least once before the button can be used.
 */
using UnityEngine;
using GameBase;
using System;

namespace Mahjong
{
    public class ListenCardView : Components.ModelingViewInTime<ListenCardView.Model>
    {
        [SerializeField] GameObject m_ListenObj;
        [SerializeField] GameObject m_CancelObj;

        protected enum ListenState
        {
            None = 0,
            Listening = 1,
        }

        /// <summary>
        /// Local copy of the state. Clicks change it at once, without waiting for a new model; the
        /// next UpdateModel that shows the view overwrites it.
        /// </summary>
        ListenState m_ListenState;

        Model m_Model;

        protected override void UpdateModel(Model model, ref float timeTaken) {
            m_Model = model;
            if (m_Model.isShowView)
            {

                gameObject.SetActive(true);
                SetListenBtn(model.isListening);
                m_ListenState = model.isListening? ListenState.Listening : ListenState.None;
            }
            else {
                gameObject.SetActive(false);
            }      
        }

        /// <summary>
        /// Each click does three things in the same order: it notifies the model callback, updates
        /// the local state and buttons, then reports to GAImportRoom. A null callback is skipped;
        /// the state still changes.
        /// </summary>
        public void OnClickBtn() {
            if (m_ListenState == ListenState.None)
            {
                if(m_Model.listenCallback!=null)
                    m_Model.listenCallback.Invoke(true);
                m_ListenState = ListenState.Listening;
                this.SetListenBtn(true);
                GAImportRoom.TingPai(true);
            }
            else if (m_ListenState == ListenState.Listening) {
                if( m_Model.listenCallback != null )
                    m_Model.listenCallback.Invoke(false);
                m_ListenState = ListenState.None;
                this.SetListenBtn(false);
                GAImportRoom.TingPai(false);
            }
        }

        /// <summary>
        /// Exactly one of the two objects is active at a time: the listen object when not
        /// listening, the cancel object when listening.
        /// </summary>
        void SetListenBtn(bool isListening) {
            m_ListenObj.SetActive(!isListening);
            m_CancelObj.SetActive(isListening);
        }

        [EventQueueMessage("", "Mahjong.View")]
        public class Model
        {
            public bool isShowView;
            public Action<bool> listenCallback;
            public bool isListening;
        }
    }

}
