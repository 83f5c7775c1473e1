/*
 * Keeps the latest PlayerModel for each seat index and shows it on the matching panel. The cache
 * also answers GetSoundType, which reads region and sex from the cached player info. A static
 * Instance set in Awake and cleared in OnDestroy lets other views reach the panels.
 */
using Components;
using Components.PlayerInfo;
using Components.ServerEvent;
using Components.UI;
using Components.User;
using GameBase;
using System.Collections.Generic;
using UnityEngine;
using Common.GameModel.View;
using Components.Effects;

namespace Common.GameModel.View
{
    public class PlayerViewHub : ModelingViewInTime<PlayerModel>, IPlayerViewRoot
    {
        /// <summary>
        /// Maps seat index to the most recent model; entries are replaced, never removed.
        /// </summary>
        private Dictionary<int, PlayerModel> cache = new Dictionary<int, PlayerModel>();

        public PlayerPanelView[] panels;

        protected override void UpdateModel(PlayerModel model, ref float timeTaken)
        {

            int index = model.index;
            // Caches the model even when no panel exists for that index, so GetSoundType still
            // sees it.
            if (Cache.ContainsKey(index))
            {
                Cache[index] = model;
            }
            else
            {
                Cache.Add(index, model);
            }

            // GetPanel may return null for an index with no panel, and UpdateModel skips showing
            // the model in that case.
            var panel = GetPanel(index);
            if (panel != null)
            {
                panel.Show(model);
            }

        }

        public PlayerPanelView GetPanel(int viewIdx)
        {
            return panels.SafeGetWithDefault(viewIdx);
        }

        /// <summary>
        /// Recreates the dictionary if it was ever null, so callers can use Cache without a null
        /// check.
        /// </summary>
        public Dictionary<int, PlayerModel> Cache
        {
            get
            {
                if (cache == null)
                    cache = new Dictionary<int, PlayerModel>();
                return cache;
            }
        }

        public SoundType GetSoundType(int viewIdx)
        {
            SoundType result;
            // Defaults are region "00" and female, used when the seat has no cached model or the
            // model has no info.
            result.regionId = "00";
            result.sex = TSex.sxFemale;
            if (Cache.ContainsKey(viewIdx))
            {
                var userData = Cache[viewIdx].info;
                if (userData != null)
                {
                    result.regionId = userData.UserInfo.region.Id;
                    result.sex = userData.UserInfo.GetSex();
                }
            }
            return result;
        }

        /// <summary>
        /// The last PlayerViewHub to wake; OnDestroy sets it to null, so callers such as
        /// TaxCostView must check for null.
        /// </summary>
        public static PlayerViewHub Instance { get; private set; }
        void Awake()
        {
            Instance = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Instance = null;

        }

        /// <summary>
        /// Indexes panels directly and ignores seatModel, so index must be within the panels array.
        /// </summary>
        public Transform getPlayerViewRoot(PlayerSeatModel seatModel, int index)
        {
            return panels[index].transform;
        }
    }
}
