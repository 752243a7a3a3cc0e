using System;
using System.Reflection;
using Newtonsoft.Json;

namespace ValviRex.Core.Json
{
    internal static class JsonHelper
    {
        /// <summary>
        /// Determines whether specified type is a concrete class that is not a generic type definition.
        /// </summary>
        /// <param name="type">The type to inspect.</param>
        /// <returns>
        /// <c>true</c> if the specified <paramref name="type">type</paramref> is a concrete class; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsClass(this Type type) =>
            type.GetTypeInfo().IsClass && !type.GetTypeInfo().IsAbstract && !type.GetTypeInfo().IsGenericTypeDefinition;

        /// <summary>
        /// Returns null for nullable types and a default instance for other value types, e.g. 0 for
        /// int; reference types are never constructed.
        /// </summary>
        public static object CreateInstance(this Type type) => type.IsNullable() ? null : Activator.CreateInstance(type);

        /// <summary>
        /// Reference types and Nullable&lt;T&gt; count as nullable: string and int? are, int is
        /// not.
        /// </summary>
        internal static bool IsNullable(this Type type) => type.GetTypeInfo().IsValueType == false ||
                                                           Nullable.GetUnderlyingType(type) != null;

        /// <summary>
        /// Serializes the value to a JSON string.
        /// </summary>
        /// <param name="value">The value to serialize.</param>
        public static string SerializeToString(this object value) => JsonConvert.SerializeObject(value);
    }
}
