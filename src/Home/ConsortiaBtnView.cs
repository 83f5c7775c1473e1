/*
 * Home-screen button for the consortia feature: UpdateModel stores the model and shows the button,
 * and a click records an analytics event before calling the model's optional callback.
 */
using Components;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Home
{
    public class ConsortiaBtnView : ModelingViewInTime<ConsortiaBtnView.Model>
    {
        Model m_Model;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            m_Model = model;
            gameObject.SetActive(true);
        }

        public void OnClickBtn()
        {
            GAImportHome.Consortia_Entrance();
            if (m_Model.clickCall != null)
            {
                m_Model.clickCall();
            }
        }

        public class Model
        {
            public Action clickCall;
        }
    }
}
