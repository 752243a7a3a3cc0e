using System;

namespace ValviRex.Core.Time
{
    /// <summary>
    /// The interval is in milliseconds, as for the System.Timers.Timer backing the implementation.
    /// </summary>
    public interface ITimer : IDisposable
    {
        /// <summary>
        /// Sets the interval.
        /// </summary>
        /// <param name="interval">The interval.</param>
        void Start(double interval);

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        /// <summary>
        /// Occurs when the interval has elapsed.
        /// </summary>
        event System.Timers.ElapsedEventHandler Elapsed;
    }
}
