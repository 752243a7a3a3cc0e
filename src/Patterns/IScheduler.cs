using System;

namespace ValviRex.Core.Patterns
{
    /// <seealso cref="System.IDisposable" />
    public interface IScheduler : IDisposable
    {
        /// <summary>
        /// Schedules the invocation of the specified callback.
        /// </summary>
        /// <param name="dueTime">The due time.</param>
        void Schedule(int dueTime);
    }

    /// <summary>
    /// The callback is fixed at creation; each Schedule call only decides when it runs.
    /// </summary>
    public interface ISchedulerFactory
    {
        /// <summary>
        /// Creates the scheduler.
        /// </summary>
        /// <param name="callback">The callback.</param>
        IScheduler Create(System.Action callback);
    }
}
