using System;

namespace ValviRex.Core.Patterns
{
    /// <seealso cref="System.IDisposable" />
    internal abstract class Disposable : IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Releases the resources of this instance the first time it is called; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            OnDispose();
        }

        /// <summary>
        /// Called once, when this instance is disposed.
        /// </summary>
        protected abstract void OnDispose();
    }
}
