/*
 * Shows a coin count with an exchange button when the model's isShow is set and hides itself
 * otherwise. A click logs the event and passes the model's coin count to the host callback.
 */
using System;
using Components;
using UnityEngine;
using UnityEngine.UI;

namespace Home
{
    public class HomeExchangeMoneyView : ModelingViewInTime<HomeExchangeMoneyView.Model>
    {
        public class Model
        {
            public long coinCount;
            public long moneyCount;

            public Action<long> btnCallback;
            public bool isShow;
        }

        [SerializeField]
        Text m_CoinCountText;

        Model m_Model;

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // Unity's overloaded equality treats a destroyed component as null, so a model that
            // arrives after destruction is ignored.
            if (this == null)
            {
                return;
            }
            
            m_Model = model;
            gameObject.SetActive(m_Model.isShow);
            if (!m_Model.isShow)
            {
                return;
            }

            m_CoinCountText.text = m_Model.coinCount.ToString();
        }

        /// <summary>
        /// Requires a model already set by UpdateModel; the callback receives the coin count from
        /// that model.
        /// </summary>
        public void OnClickExchange()
        {
            GAImportHome.HomeExchangeMoney();
            if (m_Model.btnCallback != null)
            {
                m_Model.btnCallback(m_Model.coinCount);
            }
        }
    }
}
