/*
 * Shows task destinations in a scroll view and passes taps back to the caller. UpdateModel creates
 * one view per destination from its resolved appearance. Game-server views are filled from the
 * destination's game link. The items are handed to the scroll view in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Language;
using Components.Prop;
using Components.Prop.View;
using Components.UI;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.HyperlinkPrench.View;
using Nornerio.Bamboo.Utils;
using UnityEngine;

namespace Components.ServerEvent
{
    [Serializable]
    public class TaskDestinationsViewModel
    {
        public List<TaskDestination> destinations;

        /// <summary>
        /// Receives the destination whose item was tapped. Each item's click calls it directly, so
        /// it must be set.
        /// </summary>
        public Action<TaskDestination> onClick;
    }

    public class TaskDestinationsView : MonoBehaviour
    {
        [SerializeField]
        PropAndRewardObjectConfig _config;
        
        [SerializeField]
        ScrollGameObjectView _scrollGameObjectView;
        
        public void UpdateModel(TaskDestinationsViewModel model)
        {
            // A fresh appearance view is created for every destination on each call. ToList builds
            // all items before the scroll view is updated.
            var items = model.destinations.Select(x =>
            {
                var view = _config.CreateAppearance(x.GetAppearance());
                if (x.hyperlink is GameHyperlink gameLink)
                {
                    if (view is GameServerPropView gameServerPropView)
                    {
                        gameServerPropView.UpdateWithGameHyperlink(gameLink);
                    }
                }
                return new ScrollItem()
                {
                    trans = view.transform,
                    name = string.Empty,
                    onClick = () => { model.onClick(x); }
                }; 
            }).ToList();
            
            _scrollGameObjectView.UpdateModel(new ScrollGameObjectViewModel()
            {
                scrollItems = items
            });
        }
    }
}
