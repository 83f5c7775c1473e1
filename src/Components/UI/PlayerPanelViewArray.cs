/*
 * Concrete serializable subclass of SerializableArray for PlayerPanelView, so panels can keep
 * arrays of these arrays.
 */
using System;
using UnityEngine;

namespace Components.UI
{
    [Serializable]
    public class PlayerPanelViewArray : SerializableArray<PlayerPanelView>
    {

    }
}
