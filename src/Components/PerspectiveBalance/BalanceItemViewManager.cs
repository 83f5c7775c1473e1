/*
 * Fills a list of BalanceItemView rows from a list of BalanceItem, cloning a template row through
 * ListView as needed.
 */
using System;
using System.Collections.Generic;
using Common;
using Components.Cam;
using Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cheers;
using Components.Attributes;

namespace Components.PerspectiveBalance
{
    public class BalanceItemViewManager : MonoBehaviour
    {
        [SerializeField]
        private BalanceItemView balanceItemPrefab;        

        private ListView<BalanceItemView> balanceItemViews = new ListView<BalanceItemView>();

        public void Show(List<BalanceItem> balanceItems)
        {
            // The prefab itself stays hidden and only serves as the template; clones are created
            // under its parent so they share its layout.
            balanceItemPrefab.gameObject.SetActive(false);
            if (balanceItems == null)
            {
                // A null list is treated as empty, giving a count of zero.
                balanceItems = new List<BalanceItem>();
            }
            balanceItemViews.Update((BalanceItemView view, int index) => {
                view.Show(balanceItems[index]);
            }, balanceItems.Count, () => { 
                return Instantiate(balanceItemPrefab, balanceItemPrefab.transform.parent, false);
            });
        }
    }
}
