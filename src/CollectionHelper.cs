using System;
using System.Collections.Generic;

namespace ValviRex.Core
{
    internal static class CollectionHelper
    {
        /// <summary>
        /// Determines whether the value is one of the accepted values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="acceptedValues">The accepted values.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="value" /> or <paramref name="acceptedValues" /> is null.
        /// </exception>
        public static bool Has<T>(this T value, params T[] acceptedValues)
        {
            // Null is rejected, never matched against null entries.
            if (value is null) throw new ArgumentNullException(nameof(value));
            if (acceptedValues is null) throw new ArgumentNullException(nameof(acceptedValues));
            // The array's non-generic Contains compares elements with Equals, boxing value types;
            // an empty list gives false.
            return ((System.Collections.IList)acceptedValues).Contains(value);
        }
    }
}
