/*
 * Seat-attached hub for the view that shows another player getting a prop; it only supplies the
 * OtherNewPropEventView prefab, paired with its own model type.
 */
using System;
using UnityEngine;

namespace Components.ServerEvent
{
    public class OtherPlayerGotPropViewHub : AttachPlayerViewHub<OtherNewPropEventModel, OtherPlayerGotPropViewModel>
    {
        [SerializeField]
        OtherNewPropEventView viewPrefab;

        protected override ModelingViewObservable<OtherNewPropEventModel> GetPrefab()
        {
            return viewPrefab;
        }
    }

    [Serializable]
    public class OtherPlayerGotPropViewModel : AttachPlayerViewModel<OtherNewPropEventModel>
    {
    }
}
