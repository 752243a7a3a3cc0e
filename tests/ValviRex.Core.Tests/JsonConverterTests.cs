/*
 * Checks the typed Json.JsonConverter<T> base through Newtonsoft's JsonConvert. HexConverter maps
 * int to lower-case hex strings. LabelConverter reads a Label but refuses to write one. Together
 * they test the round trip, null handling for value and reference types, how write errors are
 * wrapped, and CanConvert's acceptance of subclasses.
 */
using System;
using Newtonsoft.Json;
using Xunit;

namespace ValviRex.Core.Tests
{
    public class JsonConverterTests
    {
        private class Label
        {
            public string Text { get; set; }
        }

        private sealed class SpecialLabel : Label
        {
        }

        private sealed class HexConverter : Json.JsonConverter<int>
        {
            /// <summary>
            /// Convert.ToInt32 with base 16 turns "ff" into 255.
            /// </summary>
            public override int Read(JsonReader reader, Type objectType, JsonSerializer serializer) =>
                Convert.ToInt32((string)reader.Value, 16);

            /// <summary>
            /// The "x" format writes lower-case hex, so 255 becomes "ff".
            /// </summary>
            public override void Write(JsonWriter writer, int value, JsonSerializer serializer) =>
                writer.WriteValue(value.ToString("x"));
        }

        private sealed class LabelConverter : Json.JsonConverter<Label>
        {
            public override Label Read(JsonReader reader, Type objectType, JsonSerializer serializer) =>
                new Label { Text = (string)reader.Value };

            /// <summary>
            /// Always throwing lets the test check how the base class wraps an exception raised by
            /// Write.
            /// </summary>
            public override void Write(JsonWriter writer, Label value, JsonSerializer serializer) =>
                throw new InvalidOperationException("refused");
        }

        private static JsonSerializerSettings With(JsonConverter converter) =>
            new JsonSerializerSettings { Converters = { converter } };

        [Fact]
        public void Converter_ReadsAndWritesThroughItsTypedMembers()
        {
            Assert.Equal("[\"ff\"]", JsonConvert.SerializeObject(new[] { 255 }, With(new HexConverter())));
            Assert.Equal(new[] { 255 }, JsonConvert.DeserializeObject<int[]>("[\"ff\"]", With(new HexConverter())));
        }

        [Fact]
        public void Read_RefusesNullForAStruct_AndGivesNullForAClass()
        {
            // The null is at index 1 of an int array, and int cannot hold null, so deserializing
            // is expected to fail.
            var error = Assert.Throws<JsonSerializationException>(() =>
                JsonConvert.DeserializeObject<int[]>("[\"ff\", null]", With(new HexConverter())));
            Assert.Contains("System.Int32", error.Message);
            // The message is expected to name the type System.Int32 and the JSON path '[1]', and
            // to carry an inner exception.
            Assert.Contains("'[1]'", error.Message);
            Assert.NotNull(error.InnerException);

            // For a class element a JSON null is expected to come back as a null entry rather than
            // an error.
            Assert.Equal(new Label[] { null }, JsonConvert.DeserializeObject<Label[]>("[null]", With(new LabelConverter())));
        }

        [Fact]
        public void Write_WrapsAnErrorWithTheValueAndItsType()
        {
            var error = Assert.Throws<JsonSerializationException>(() =>
                JsonConvert.SerializeObject(new Label { Text = "x" }, With(new LabelConverter())));
            // The wrapped message is expected to hold the value serialized as JSON and its type
            // name, with the original exception kept as InnerException.
            Assert.Contains("{\"Text\":\"x\"}", error.Message);
            Assert.Contains(typeof(Label).ToString(), error.Message);
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }

        [Fact]
        public void CanConvert_AcceptsTheTypeAndItsSubclasses()
        {
            var converter = new LabelConverter();
            Assert.True(converter.CanConvert(typeof(Label)));
            // SpecialLabel derives from Label, so a converter for Label is expected to accept it
            // too.
            Assert.True(converter.CanConvert(typeof(SpecialLabel)));
            Assert.False(converter.CanConvert(typeof(string)));
        }
    }
}
