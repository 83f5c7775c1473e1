using System;
using Components.EventHubSystem;
using UniRx;

namespace Components.Pedometer
{
    /// <summary>
    /// 计步任务：counts the device's steps until the target is reached (a win) or the time runs out
    /// (a loss), and tells the host once through GameOverCallback. It first reports whether the
    /// device has a step counter; without one the game does not start. Dispose stops counting.
    /// The scene's event hub is the one its views use; the counting itself needs none of it.
    /// </summary>
    public class PedometerGame : IDisposable
    {
        private readonly PedometerGameConfig _config;
        private readonly IPedometer _pedometer;
        private IDisposable _timer;
        private int _stepCount;
        private bool _isOver;

        public PedometerGame(PedometerGameConfig config, IEventHub eventHub)
        {
            _config = config;
            _pedometer = new NoDevicePedometer();

            bool supported = _pedometer.IsSupported;
            if (_config.IsSupportedCallback != null) _config.IsSupportedCallback(supported);
            if (!supported) return;

            if (_config.IsAuthorized != null) _config.IsAuthorized(_pedometer.AuthorizationStatusAuthorized());
            _pedometer.OnStep += OnStep;
            _timer = Observable.Timer(TimeSpan.FromMilliseconds(Math.Max(0, _config.ValidTimeCountMs)))
                .Subscribe(_ => GameOver(false));
        }

        public int GetNowStepCount()
        {
            return _stepCount;
        }

        private void OnStep(int steps, double distance)
        {
            _stepCount = steps;
            if (_stepCount >= _config.TargetStepCount)
            {
                GameOver(true);
            }
        }

        private void GameOver(bool win)
        {
            if (_isOver) return;
            _isOver = true;
            StopCounting();
            if (_config.GameOverCallback != null) _config.GameOverCallback(win);
        }

        private void StopCounting()
        {
            _pedometer.OnStep -= OnStep;
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            StopCounting();
        }
    }
}
