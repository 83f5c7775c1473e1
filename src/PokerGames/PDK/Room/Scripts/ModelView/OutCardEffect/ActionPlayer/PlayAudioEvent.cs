/*
 * Serializable UnityEvent that passes the seat, so audio handlers can be bound in the inspector.
 */
using System;
using UnityEngine.Events;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect.ActionPlayer
{
    using GameBase;

    [Serializable]
    public class PlayAudioEvent : UnityEvent<TSeatType>
    {
    }
}
