using System;

namespace ValviRex.Core.Text
{
    internal class RequiredString
    {
        /// <summary>
        /// Keeps the value, which is required.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException"><paramref name="value" /> is null, empty or white space.</exception>
        public RequiredString(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) throw new ArgumentException("The value is required.", nameof(value));
            Value = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; }
    }

    /// <seealso cref="RequiredString" />
    internal class RequiredTrimmedString : RequiredString
    {
        /// <summary>
        /// Keeps the value, which is required, trimmed of leading and trailing white space.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException"><paramref name="value" /> is null, empty or white space.</exception>
        public RequiredTrimmedString(string value) : base(value?.Trim())
        {
        }
    }
}
