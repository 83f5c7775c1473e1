/*
 * Fans a player's info out to a configurable set of decoration renderers and toggles an offline
 * mask. Each entry in decorations is resolved to the decoration interface on every call, and
 * entries that do not resolve are skipped. The mask is shown unless the latest activity is Online
 * or InGame.
 */
using System.Linq;
using TUtility = global::TypeUtility;

using UnityEngine;
using ViewComponents.Runtime.Script.Ext;

namespace Components.PlayerList
{
    using PlayerList = UI.PlayerList;

    public class DecorationsRenderer : MonoBehaviour, PlayerList.IDecorationRenderer
    {
        [SerializeField]
        private Object[] decorations;

        [SerializeField]
        private GameObject offlineMask;

        public void Show(User.IUserInfoAdapter userInfoAdapter)
        {
            // Select is lazy, so the entries are resolved again on each Show; the resolved
            // renderers are not cached between calls.
            TUtility.ForEach(
                decorations.Select(d => d.ParseComponent<PlayerList.IDecorationRenderer>()),
                d =>
                {
                    if (d != null)
                    {
                        d.Show(userInfoAdapter);
                    }
                });

            var latestActivity = userInfoAdapter.LatestActivity;
            // A missing activity counts as offline, so the mask appears for users with no recorded
            // activity.
            bool isOnline = latestActivity != null
                && (latestActivity.Type == User.UserActivityType.Online || latestActivity.Type == User.UserActivityType.InGame);
            offlineMask.SetActive(!isOnline);
        }

        /// <summary>
        /// Forwards Destroy to the same resolved decorations; the offline mask is left as it is.
        /// </summary>
        public void Destroy()
        {
            TUtility.ForEach(
                decorations.Select(d => d.ParseComponent<PlayerList.IDecorationRenderer>()),
                d =>
                {
                    if (d != null)
                    {
                        d.Destroy();
                    }
                });
        }
    }
}
