/*
 * Runs a callback once after a delay through a one-shot System.Threading.Timer, and the factory
 * creates one such scheduler per callback. Each Schedule call replaces any pending due time. A
 * zero or negative delay cancels the pending timer and runs the callback at once on the calling
 * thread.
 */
using System;
using System.Threading;

namespace ValviRex.Core.Patterns
{
    /// <seealso cref="IScheduler"/>
    internal class Scheduler : Disposable, IScheduler
    {
        private readonly System.Action _callback;
        private readonly System.Threading.Timer _timer;

        public Scheduler(System.Action callback)
        {
            _timer = new System.Threading.Timer(this.OnExecute);
            _callback = callback;
        }

        public void Schedule(int dueTime)
        {
            if (dueTime > 0)
            {
                // Passing Timeout.Infinite as the period makes the timer fire only once.
                _timer.Change(dueTime, Timeout.Infinite);
                return;
            }

            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            this.OnExecute(this);
        }

        private void OnExecute(object state)
        {
            _callback();
        }

        protected override void OnDispose()
        {
            _timer.Dispose();
        }
    }

    /// <seealso cref="IScheduler" />
    internal sealed class SchedulerFactory : ISchedulerFactory
    {
        public IScheduler Create(System.Action callback) => new Scheduler(callback);
    }
}
