using System;
using Newtonsoft.Json;

namespace ValviRex.Core.Json
{
    /// <seealso cref="Newtonsoft.Json.JsonConverter" />
    internal abstract class RestrictiveJsonConverter : JsonConverter
    {
        /// <summary>
        /// Prohibited the <see cref="JsonConverter.ReadJson(JsonReader, Type, object, JsonSerializer)"/> implementation
        /// and defines its own contract.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <exception cref="Exception">JSON value could not be converted.</exception>
        public sealed override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Every failure, including one thrown by Read, leaves as a JsonSerializationException
            // naming the target type and the reader's path, with the cause as inner exception.
            try
            {
                switch (reader.TokenType)
                {
                    // Null and undefined tokens are settled here, so Read implementations never
                    // receive them.
                    case JsonToken.Null:
                    case JsonToken.Undefined:
                        // Reference types and Nullable<T> accept them as null; a plain value type
                        // such as int cannot, and the exception below is wrapped by the catch.
                        if (objectType.IsNullable()) return null;
                        throw new Exception("JSON value could not be converted.");

                    default:
                        // Read must consume the whole value and leave the reader on its last
                        // token, as Json.NET expects of any converter.
                        return Read(reader, objectType, existingValue, serializer);
                }
            }
            catch (Exception exception)
            {
                // The path is read after the failure, so it reflects where the reader stopped,
                // which may lie inside the value.
                throw new JsonSerializationException($"Error converting value to type '{objectType}' at path '{reader.Path}'.", exception);
            }
        }

        /// <summary>
        /// Prohibited the <see cref="JsonConverter.WriteJson(JsonWriter, object, JsonSerializer)"/> implementation
        /// and defines its own contract.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <exception cref="ArgumentNullException">value</exception>
        public sealed override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value is rejected outside the try, so it surfaces as ArgumentNullException
            // instead of being wrapped, and Write never receives null.
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Failures in Write, including an InvalidCastException from the typed cast, are
            // wrapped below.
            try
            {
                Write(writer, value, serializer);
            }
            catch (Exception exception)
            {
                // The message embeds the value serialized with default settings in braces, e.g.
                // value 5 gives "Error converting value {5} to type 'System.Int32'...".
                throw new JsonSerializationException(
                    $"Error converting value {{{value.SerializeToString()}}} to type '{value.GetType()}' at path '{writer.Path}'.", exception);
            }
        }

        /// <summary>
        /// Called then a new JSON object needs to be read.
        /// </summary>
        /// <param name="reader">The Newtonsoft.Json.JsonReader to read from. </param>
        /// <param name="objectType">The type of the object being read.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>
        ///  The object value.
        /// </returns>
        public abstract object Read(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer);

        /// <summary>
        /// Called when a value needs to be converted to JSON.
        /// </summary>
        /// <param name="writer">The Newtonsoft.Json.JsonWriter to write to.</param>
        /// <param name="value">The value that need to be written.</param>
        /// <param name="serializer">The calling serializer.</param>
        public abstract void Write(JsonWriter writer, object value, JsonSerializer serializer);
    }

    /// <seealso cref="JsonConverter" />
    internal abstract class JsonConverter<T> : RestrictiveJsonConverter
    {
        /// <summary>
        /// When overridden in a derived class, it indicates whether the object can be converted
        /// to and from JSON.
        /// </summary>
        /// <param name="objectType">The type of the object that needs to be converted.</param>
        public sealed override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

        /// <summary>
        /// Forwards to the typed read, ignoring the existing value.
        /// </summary>
        /// <param name="reader">The Newtonsoft.Json.JsonReader to read from. </param>
        /// <param name="objectType">The type of the object being read.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        public sealed override object Read(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => Read(reader, objectType, serializer);

        /// <summary>
        /// Throws an <see cref="InvalidCastException" /> if the type <see cref="T" /> is not assignable
        /// to the type of the <paramref name="value" />.
        /// </summary>
        /// <param name="writer">The Newtonsoft.Json.JsonWriter to write to.</param>
        /// <param name="value">The value that need to be written.</param>
        /// <param name="serializer">The calling serializer.</param>
        public sealed override void Write(JsonWriter writer, object value, JsonSerializer serializer) => Write(writer, (T)value, serializer);

        /// <summary>
        /// Called then a new JSON object needs to be read.
        /// </summary>
        /// <param name="reader">The Newtonsoft.Json.JsonReader to read from. </param>
        /// <param name="objectType">The type of the object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>
        ///  The object value.
        /// </returns>
        public abstract T Read(JsonReader reader, Type objectType, JsonSerializer serializer);

        /// <summary>
        /// Called when a value needs to be converted to JSON.
        /// </summary>
        /// <param name="writer">The Newtonsoft.Json.JsonWriter to write to.</param>
        /// <param name="value">The value that need to be written.</param>
        /// <param name="serializer">The calling serializer.</param>
        public abstract void Write(JsonWriter writer, T value, JsonSerializer serializer);
    }
}
