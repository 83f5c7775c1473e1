// Stand-in for UniRx (UniRx.MainThreadDispatcher): work posted from any thread runs on the player's thread at the
// start of the next frame (EngineLoop.Post).
using System;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        public static void Post(Action<object> action, object state) => EngineLoop.Post(() => action(state));
    }
}
