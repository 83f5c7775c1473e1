/*
 * Seat-attached hub for the view that shows another player using a prop; it supplies the same
 * OtherNewPropEventView prefab as the got-prop hub.
 */
using System;
using UnityEngine;

namespace Components.ServerEvent
{
    public class OtherPlayerUsePropViewHub : AttachPlayerViewHub<OtherNewPropEventModel, OtherPlayerUsePropViewModel>
    {
        [SerializeField]
        OtherNewPropEventView viewPrefab;

        protected override ModelingViewObservable<OtherNewPropEventModel> GetPrefab()
        {
            return viewPrefab;
        }
    }

    [Serializable]
    public class OtherPlayerUsePropViewModel : AttachPlayerViewModel<OtherNewPropEventModel>
    {
    }
}
