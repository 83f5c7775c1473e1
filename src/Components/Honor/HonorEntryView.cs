/*
 * Shows an honor entry button with a badge of how many honors have not expired. It rechecks once
 * per second through a looping DOTween sequence tagged with this component. When the last honor
 * expires, it hides itself and stops the loop. A click opens the full list.
 */
using System;
using System.Linq;
using Components.UI;
using Components.UserStoreInfo;
using DG.Tweening;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Utils;
using UnityEngine;
using ViewComponents.Runtime.Script.Ext;

namespace Components.Honor
{
    public class HonorEntryView : MonoBehaviour
    {
        [SerializeField] private FlagView vHonorEntry;
        [SerializeField] private FlagView vHonorCount;
        [SerializeField] private HonorListView honorList;

        public void ShowHonors(UserItem[] honors)
        {
            // Cancels the previous refresh loop, so calling this again does not stack timers.
            DOTween.Kill(this);
            if (ArrayExt.IsNullOrEmpty(honors))
            {
                vHonorEntry.Show(false);
            }
            else
            {
                vHonorEntry.Show(true).SetSingleListener(() =>
                {
                    honorList.ShowHonors(honors);
                });
                
                // An endless one-second loop, plus an immediate call below, so the badge is
                // correct before the first tick.
                DOTween.Sequence().SetId(this).AppendInterval(1).AppendCallback(() =>
                {
                    UpdateDynamicViews(honors);
                }).SetLoops(-1);
                UpdateDynamicViews(honors);
            }
        }

        private void UpdateDynamicViews(UserItem[] honors)
        {
            var now = App.database.NowMsInPropSvr;
            // Only honors whose expire time is still ahead of the server clock count. For example,
            // three honors with one expired give 2.
            var count = honors.Count(i => i.GetExpireTime() - now > 0);
            if (count > 0)
            {
                // The badge shows only when more than one honor is active, so a single honor shows
                // the bare entry.
                vHonorCount.Show(count > 1).Show(count.ToString());
            }
            else
            {
                vHonorEntry.Show(false);
                // Stops the endless loop once nothing is active; otherwise it would keep ticking
                // while hidden.
                DOTween.Kill(this);
            }
        }
    }
}
