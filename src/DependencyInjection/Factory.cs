/*
 * Adapts a delegate to IFactory: each Create call invokes the stored function and returns its
 * result.
 */
using System;

namespace ValviRex.Core.DependencyInjection
{
    internal class Factory<T> : IFactory<T>
    {
        private readonly Func<T> _create;

        public Factory(Func<T> create)
        {
            _create = create;
        }

        public T Create() => _create();
    }
}
