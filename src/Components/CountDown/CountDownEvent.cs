/*
 * A UnityEvent that carries the remaining seconds, then the total seconds.
 */
using System;
using UnityEngine.Events;

namespace Components.CountDown
{
    [Serializable]
    public class CountDownEvent : UnityEvent<float, float>
    {
        
    }
}
