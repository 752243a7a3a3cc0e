/*
 * Compares and tests equality of RequiredString values by their Value, using ordinal,
 * case-insensitive string rules. The constructor is private, so every caller shares the single
 * Default instance. A null argument to Compare or Equals hands a null Value to the string
 * comparer, so two nulls count as equal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ValviRex.Core.Text;

namespace ValviRex.Core.Core
{
    internal sealed class RequiredStringEqualityComparer : IComparer<RequiredString>, IEqualityComparer<RequiredString>
    {
        private static readonly RequiredStringEqualityComparer _default = new RequiredStringEqualityComparer(StringComparer.OrdinalIgnoreCase);

        private readonly StringComparer _comparer;

        public static RequiredStringEqualityComparer Default => _default;

        private RequiredStringEqualityComparer(StringComparer comparer)
        {
            _comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        public int Compare(RequiredString x, RequiredString y) => _comparer.Compare(x?.Value, y?.Value);

        public bool Equals(RequiredString x, RequiredString y) => _comparer.Equals(x?.Value, y?.Value);

        public int GetHashCode(RequiredString obj) => _comparer.GetHashCode(obj.Value);

        /// <summary>
        /// Returns this same instance: IEqualityComparer is contravariant, so RequiredTrimmedString
        /// values get the same case-insensitive rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal IEqualityComparer<RequiredTrimmedString> GetTrimmedComparer() => this;
    }
}
