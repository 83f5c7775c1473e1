/*
 * A top-bar button that, once given a model, shows itself and on click logs the event and invokes
 * the host callback if one is set.
 */
using UnityEngine;
using Components;
using System;

namespace Home
{
    public class GameRecordWidget : Components.ModelingViewInTime<GameRecordWidget.Model>
    {
        public class Model
        {
            public Action callback;
        }
        protected Model m_Model;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_Model = model;

            gameObject.SetActive(true);
        }

        public void OnClickBtn()
        {
            GAImportHome.TopbarGameRecord();
            if (m_Model.callback != null)
            {
                m_Model.callback();
            }
        }

    }
}
