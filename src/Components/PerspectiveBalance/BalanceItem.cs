/*
 * Serializable pair of a label and a signed amount, one line of a player's balance breakdown;
 * BalanceItemView prints it with an explicit sign.
 */
using System;
using Common;
using Components.Cam;
using Components.ScriptAnimation;
using Components.ServerEvent;
using Components.UI;
using Cheers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Components.Plugin.DynamicW;
using Components.Game.View;

namespace Components.PerspectiveBalance
{
    [Serializable]
    public class BalanceItem
    {
        public string name;
        public long count;

        public BalanceItem(string name, long count)
        {
            this.name = name;
            this.count = count;
        }
    }
}
