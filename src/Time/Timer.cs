/*
 * Exposes a System.Timers.Timer through ITimer. Start sets the interval in milliseconds before
 * starting the timer, Elapsed handlers attach directly to the wrapped timer, and disposal disposes
 * it.
 */
using System.Timers;
using ValviRex.Core.Patterns;

namespace ValviRex.Core.Time
{
    internal sealed class Timer : Disposable, ITimer
    {
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();

        public void Start(double interval)
        {
            _timer.Interval = interval;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public event ElapsedEventHandler Elapsed
        {
            add => _timer.Elapsed += value;
            remove => _timer.Elapsed -= value;
        }

        protected override void OnDispose() => _timer?.Dispose();
    }
}
