using System;
using UnityEngine.Events;

namespace Mahjong.Model.View
{
    /// <summary>
    /// Effect listeners set in the scene (e.g. NCMJ's jing and haidi tile effects).
    /// </summary>
    [Serializable]
    public class TilesEffectEvent : UnityEvent<TilesEffectArgs>
    {
    }
}
