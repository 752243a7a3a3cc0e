/*
 * Runs Inflater on fixed packed byte arrays and compares the ASCII text it writes. The inputs
 * cover stored, fixed and dynamic blocks and a single long repeat. Both the one-shot Inflate and
 * the Decoder's Read, Skip and SkipToEnd are exercised. OneByteReadStream feeds the same input one
 * byte per read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ValviRex.Core.Tests
{
    public class InflaterTests
    {
        // Packed by ../shared/tools/recode.py: "stored" at level 0, "fixed fixed fixed" with strategy fixed,
        // "aabaabaabaabaabaabaa" with strategy huffman, 300 times "a" with strategy fixed.
        private static readonly byte[] _stored = { 0x0d, 0xe1, 0xa3, 0x73, 0x74, 0x6f, 0x72, 0x65, 0x64 };
        private static readonly byte[] _fixed = { 0x2f, 0x2d, 0xb3, 0x22, 0x35, 0x45, 0x21, 0x0d, 0x41, 0x02, 0x00 };
        private static readonly byte[] _dynamic =
        {
            0x11, 0x04, 0x07, 0x04, 0x00, 0x00, 0x00, 0x00, 0x42, 0xb6, 0xea, 0xff, 0x88, 0x20, 0x22, 0x22, 0x62
        };
        private static readonly byte[] _manyA = { 0x2f, 0x31, 0x71, 0x14, 0x10, 0x0b, 0x00 };

        private static string Inflate(byte[] packed)
        {
            return Inflate(new MemoryStream(packed));
        }

        private static string Inflate(Stream input)
        {
            using (var output = new MemoryStream())
            {
                Inflater.Inflate(input, output);
                // ASCII is enough here because every expected text is plain ASCII.
                return Encoding.ASCII.GetString(output.ToArray());
            }
        }

        [Fact]
        public void Inflate_InflatesStoredFixedAndDynamicBlocks()
        {
            Assert.Equal("stored", Inflate(_stored));
            Assert.Equal("fixed fixed fixed", Inflate(_fixed));
            Assert.Equal("aabaabaabaabaabaabaa", Inflate(_dynamic));
            // The same stored input is fed one byte per Read, so the decoder has to keep reading
            // until it has the bytes it needs.
            Assert.Equal("stored", Inflate(new OneByteReadStream(_stored)));
        }

        [Fact]
        public void Read_ReadsMatchesLongerThanTheirDistanceInPieces()
        {
            var inflater = new Inflater.Decoder(new MemoryStream(_manyA));
            var text = new StringBuilder();
            // 300 is not a multiple of 7: 42 reads of 7 bytes give 294, and one final read returns
            // 6 before Read returns 0.
            var buffer = new byte[7];
            int read;
            while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
            {
                text.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }
            Assert.Equal(new string('a', 300), text.ToString());
        }

        [Fact]
        public void Skip_SkipsWhatIsThere_AndSkipToEndDrainsTheRest()
        {
            var buffer = new byte[20];
            var inflater = new Inflater.Decoder(new MemoryStream(_fixed));
            // Skipping 6 of the 17 output bytes drops "fixed ", which leaves the 11 bytes "fixed
            // fixed".
            Assert.True(inflater.Skip(6));
            Assert.Equal("fixed fixed", Encoding.ASCII.GetString(buffer, 0, inflater.Read(buffer, 0, buffer.Length)));

            // 18 is one more than the 17 bytes the input holds, so Skip is expected to return
            // false.
            Assert.False(new Inflater.Decoder(new MemoryStream(_fixed)).Skip(18));

            var drained = new Inflater.Decoder(new MemoryStream(_fixed));
            drained.SkipToEnd();
            Assert.Equal(0, drained.Read(buffer, 0, buffer.Length));
        }

        [Fact]
        public void Inflate_ThrowsOverflowOnACutOffStream()
        {
            // Only the first 3 of the 11 bytes are kept, and running out of input is expected to
            // surface as OverflowException.
            Assert.Throws<OverflowException>(() => Inflate(_fixed.Take(3).ToArray()));
        }

        /// <summary>
        /// Hands out at most one byte per Read, as a network stream may.
        /// </summary>
        private sealed class OneByteReadStream : MemoryStream
        {
            public OneByteReadStream(byte[] data) : base(data)
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Clamping count to 1 leaves offset and the end-of-stream result of MemoryStream
                // unchanged.
                return base.Read(buffer, offset, Math.Min(count, 1));
            }
        }
    }
}
