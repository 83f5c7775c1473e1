using System;

namespace Components.Pedometer
{
    /// <summary>
    /// The step task to play: the steps to reach and the time left for it (ms), and the host's
    /// callbacks: closing the game, the game's end (true when the target was reached), whether the
    /// step counter may be read, and whether the device has one.
    /// </summary>
    public class PedometerGameConfig
    {
        public int TargetStepCount;
        public int ValidTimeCountMs;
        public Action CloseGameCallback;
        public Action<bool> GameOverCallback;
        public Action<bool> IsAuthorized;
        public Action<bool> IsSupportedCallback;
    }
}
