/*
 * Defines an exception that carries a prop pre-process error result, and a mutable bag of inputs
 * for processing a prop, with helpers that show or clear the global waiting tip.
 */
using Nornerio.Bamboo.Prop.Data;
using System;
using UnityEngine;
using Components.AddressBookManager;

namespace Components.Prop
{
    public class PropPreProcessException : Exception
    {
        public PropPreProcessErrorResult errorResult;

        public PropPreProcessException(PropPreProcessErrorResult errorResult)
        {
            this.errorResult = errorResult;
        }

        /// <summary>
        /// Prefixes the usual exception text with the error result.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PropPreProcessErrorResult:{0}, base:{1}", errorResult, base.ToString());
        }
    }

    public class PropPreProcessData
    {
        public Property prop;
        public PropertyReward[] rewards;
        public int networkRetryTimes = 1;
        public bool showWaitingTip;
        public string phoneRedeemInfo;
        public string nickName;
        public ShippingAddress goodsInfo;
        public string addressId;
        public string[] sensitiveWords;
        public string optionName;

        /// <summary>
        /// Both helpers do nothing unless showWaitingTip is set, so a Create and Clear pair stays
        /// balanced only if the flag is unchanged between them.
        /// </summary>
        public void CreateWaiting(string tip)
        {
            if (showWaitingTip)
            {
                Waiting.CreateInstance(tip);
            }
        }

        public void ClearWaiting()
        {
            if (showWaitingTip)
            {
                Waiting.ClearInstance();
            }
        }
    }
}
