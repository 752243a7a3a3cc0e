namespace ValviRex.Core
{
    internal static class StringHelper
    {
        /// <summary>
        /// Shortens the value to the maximum characters, appending its original length.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="maxCharacters">The maximum characters to return.</param>
        public static string Truncate(string value, int maxCharacters)
        {
            // Null and short values return unchanged.
            if (value is null || value.Length <= maxCharacters) return value;
            // "abcdef" with 3 gives "abc......(6)", longer than the limit.
            return $"{value.Substring(0, maxCharacters)}......({value.Length})";
        }
    }
}
