/*
 * Decompresses a Huffman-coded stream of literal bytes and back-references. Inflate pumps
 * 4096-byte chunks from a Decoder to an output stream until Read returns zero. The Decoder pulls
 * block headers and symbols through a BitReader, which serves bits least-significant first, and
 * copies every emitted byte into an OutputWindow ring buffer so later back-references can replay
 * earlier output. A block is stored (raw bytes), fixed (prebuilt trees from InflaterTables) or
 * dynamic (trees rebuilt from code lengths in the stream). The pending match length and distance
 * live in fields, so one match can be split across several Read calls.
 */
using System;

internal sealed class Inflater
{
    /// <summary>
    /// Loops until the decoder reports no more bytes, writing each chunk in order, so the output
    /// does not depend on the 4096-byte chunk size.
    /// </summary>
    public static void Inflate(System.IO.Stream input, System.IO.Stream output)
    {
        byte[] buffer = new byte[4096];
        Decoder inflater = new Decoder(input);
        while (true)
        {
            int read = inflater.Read(buffer, 0, buffer.Length);
            if (read <= 0)
            {
                break;
            }
            output.Write(buffer, 0, read);
        }
    }
    public sealed class Decoder
    {
        /// <summary>
        /// Block type codes compared against the 4-bit field that ReadBlockHeader reads after the
        /// last-block flag.
        /// </summary>
        private const int StoredBlock = 6;
        private const int FixedBlock = 7;
        private const int DynamicBlock = 8;
        /// <summary>
        /// Literal/length symbols below 256 are literal bytes, 256 ends the block, and 257 through
        /// 285 start a back-reference.
        /// </summary>
        private const int EndOfBlock = 256;
        private const int MaxLengthSymbol = 285;
        /// <summary>
        /// XORed with the 16-bit stored length field to give the byte count of a stored block.
        /// </summary>
        private const int StoredLengthMask = 41959;
        private BitReader reader;
        private BlockTrees trees;
        private bool lastBlock;
        /// <summary>
        /// Raw bytes still to copy from the current stored block; it drops as ReadBlock hands bytes
        /// out.
        /// </summary>
        private int storedRemaining;
        private long blockStartBits;
        private long positionBits;
        private bool finished;
        /// <summary>
        /// Bytes of the current back-reference not yet copied, with copyDistance as its distance;
        /// both persist so a match cut off by a full caller buffer resumes on the next Read.
        /// </summary>
        private int copyLength;
        /// <summary>
        /// True once the end-of-block symbol is decoded; stored blocks set it at once so the
        /// Huffman branch of ReadBlock is skipped for them.
        /// </summary>
        private bool blockEnded;
        /// <summary>
        /// History of recent output bytes, read by CopyMatch to resolve back-references.
        /// </summary>
        private OutputWindow window = new OutputWindow(32769);
        /// <summary>
        /// -1 means no block is active and the next Read must parse a header first.
        /// </summary>
        private int blockType = -1;
        private int copyDistance = -1;
        public Decoder(System.IO.Stream input)
        {
            this.reader = new BitReader(input);
        }
        /// <summary>
        /// Fills up to count bytes, moving from block to block: while no block is active it parses
        /// headers, and a ReadBlock result of zero marks the block as exhausted so the next pass
        /// reads a header. The loop exits short of count only when the last block is done; after
        /// that every call returns 0.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || this.finished)
            {
                return 0;
            }
            int total = 0;
            while (total < count)
            {
                while (this.blockType < 0 && !this.finished)
                {
                    this.finished = !this.ReadBlockHeader();
                }
                if (this.finished)
                {
                    break;
                }
                int read = this.ReadBlock(buffer, offset + total, count - total);
                if (read <= 0)
                {
                    this.blockType = -1;
                }
                else
                {
                    total += read;
                }
            }
            return total;
        }
        /// <summary>
        /// Parses one block header and sets up state for ReadBlock; returns false without reading
        /// when the previous header had the last-block flag, which Read turns into finished.
        /// </summary>
        private bool ReadBlockHeader()
        {
            if (this.lastBlock)
            {
                return false;
            }
            this.blockStartBits = this.reader.Position;
            this.lastBlock = this.reader.ReadBits(1) > 0;
            this.blockType = this.reader.ReadBits(4);
            if (this.blockType == StoredBlock)
            {
                // Stored contents start on a byte boundary, so the leftover bits of the current
                // byte are dropped before the length field is read.
                this.reader.AlignToByte();
                this.storedRemaining = this.reader.ReadBits(16) ^ StoredLengthMask;
                this.trees = null;
                this.blockEnded = true;
            }
            else if (this.blockType == FixedBlock)
            {
                this.storedRemaining = 0;
                this.trees = InflaterTables.FixedTrees;
                this.blockEnded = false;
            }
            else if (this.blockType == DynamicBlock)
            {
                this.ReadDynamicTables(this.reader, out HuffmanCode[] literalLengths, out HuffmanCode[] distances);
                this.storedRemaining = 0;
                this.trees = InflaterTables.CreateTrees(literalLengths, distances);
                this.blockEnded = false;
            }
            this.positionBits = this.reader.Position;
            return true;
        }
        /// <summary>
        /// Emits bytes of the active block into buffer and returns how many; zero means the block
        /// has nothing left. Coded blocks first finish any pending match, then decode symbols until
        /// count runs out or the end-of-block symbol sets blockEnded, after which the next call
        /// returns 0.
        /// </summary>
        private int ReadBlock(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (this.blockType == StoredBlock)
            {
                if (this.storedRemaining > 0)
                {
                    int length = Math.Min(count, this.storedRemaining);
                    // The stream may return fewer bytes than asked; only those are stored in the
                    // window and subtracted.
                    length = this.reader.ReadBytes(buffer, offset, length);
                    // Stored bytes also go into the window because later matches may refer back to
                    // them.
                    this.window.Write(buffer, offset, length);
                    this.storedRemaining -= length;
                    offset += length;
                }
            }
            else if (!this.blockEnded)
            {
                if (this.copyLength > 0)
                {
                    this.CopyMatch(buffer, ref offset, ref count);
                }
                if (count > 0)
                {
                    do
                    {
                        int symbol = DecodeSymbol(this.reader, this.trees.LiteralLengthTree);
                        this.blockEnded = symbol == EndOfBlock;
                        if (this.blockEnded)
                        {
                            break;
                        }
                        if (symbol < EndOfBlock)
                        {
                            buffer[offset++] = (byte)symbol;
                            this.window.WriteByte((byte)symbol);
                            count--;
                            continue;
                        }
                        if (symbol <= MaxLengthSymbol)
                        {
                            this.copyLength = ReadLength(this.reader, symbol);
                            this.copyDistance = ReadDistance(this.reader, this.trees.DistanceTree);
                            // A match may be longer than the space left; CopyMatch copies what
                            // fits and leaves copyLength set, and the loop ends because count is
                            // now zero.
                            this.CopyMatch(buffer, ref offset, ref count);
                        }
                    }
                    while (count > 0);
                }
            }
            this.positionBits = this.reader.Position;
            return offset - start;
        }
        /// <summary>
        /// Copies min(copyLength, count) bytes of the match at copyDistance, updating the caller's
        /// offset and count. When the distance is shorter than the length, the window yields only
        /// distance bytes, so that chunk repeats: with the window ending in 'ab', distance 2 and
        /// length 5, 'ab' is written twice and then 'a', giving 'ababa'. Each piece also goes to
        /// the window so a later call resumes at the same distance.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            int length = Math.Min(this.copyLength, count);
            byte[] chunk = this.window.Read(this.copyDistance, Math.Min(length, this.copyDistance));
            count -= length;
            this.copyLength -= length;
            while (length > chunk.Length)
            {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset += chunk.Length;
                length -= chunk.Length;
                this.window.Write(chunk, 0, chunk.Length);
            }
            Array.Copy(chunk, 0, buffer, offset, length);
            offset += length;
            this.window.Write(chunk, 0, length);
        }
        /// <summary>
        /// Decodes and discards up to count bytes in 1024-byte steps; returns true only if all of
        /// them existed, and true at once for a zero or negative count.
        /// </summary>
        public bool Skip(int count)
        {
            byte[] buffer = new byte[1024];
            while (count > 0)
            {
                int read = this.Read(buffer, 0, Math.Min(buffer.Length, count));
                if (read <= 0)
                {
                    break;
                }
                count -= read;
            }
            return count <= 0;
        }
        /// <summary>
        /// Decodes and discards everything up to the end of the last block.
        /// </summary>
        public void SkipToEnd()
        {
            byte[] buffer = new byte[1024];
            while (this.Read(buffer, 0, buffer.Length) > 0)
            {
            }
        }
        /// <summary>
        /// Walks the tree one bit per level, 1 choosing One and 0 choosing Zero, until a leaf gives
        /// the symbol.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, HuffmanNode node)
        {
            while (node != null && !node.IsLeaf)
            {
                node = (reader.ReadBits(1) > 0) ? node.One : node.Zero;
            }
            return node.Symbol;
        }
        /// <summary>
        /// Turns a length symbol into a match length: the table gives a base and an extra-bit
        /// count, and the value of those extra bits is added to the base.
        /// </summary>
        private static int ReadLength(BitReader reader, int symbol)
        {
            InflaterTables.GetLength(symbol, out int baseLength, out int extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }
            return baseLength;
        }
        /// <summary>
        /// Decodes a distance symbol with the distance tree and adds its extra bits to the table
        /// base, the same way ReadLength does.
        /// </summary>
        private static int ReadDistance(BitReader reader, HuffmanNode tree)
        {
            int symbol = DecodeSymbol(reader, tree);
            int baseDistance = InflaterTables.DistanceBase[symbol];
            int extraBits = InflaterTables.DistanceExtraBits[symbol];
            if (extraBits <= 0)
            {
                return baseDistance;
            }
            return baseDistance + reader.ReadBits(extraBits);
        }
        /// <summary>
        /// Reads a dynamic block's tree description: counts of literal/length codes (257 plus 5
        /// bits), distance codes (1 plus 5 bits) and code-length codes (4 plus 4 bits), then 3-bit
        /// lengths for the code-length alphabet in CodeLengthOrder, with unlisted entries left
        /// zero. That tree decodes one combined run of lengths, split into the two arrays to which
        /// AssignCodes gives codes.
        /// </summary>
        private void ReadDynamicTables(BitReader reader, out HuffmanCode[] literalLengths, out HuffmanCode[] distances)
        {
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++)
            {
                codeLengthLengths[InflaterTables.CodeLengthOrder[i]] = reader.ReadBits(3);
            }
            HuffmanNode codeLengthTree = InflaterTables.BuildTree(InflaterTables.CreateCodes(codeLengthLengths));
            // Both alphabets are read as one sequence, so a repeat can run from the last literal
            // length into the first distance lengths.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
            literalLengths = new HuffmanCode[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                literalLengths[i].Length = lengths[i];
            }
            InflaterTables.AssignCodes(literalLengths);
            distances = new HuffmanCode[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                distances[i].Length = lengths[i + literalCount];
            }
            InflaterTables.AssignCodes(distances);
        }
        /// <summary>
        /// Expands run-length coded code lengths: 0 to 15 are lengths, 16 repeats the previous
        /// length 3 to 6 times (2 extra bits), 17 gives 3 to 10 zeros (3 bits) and 18 gives 11 to
        /// 138 zeros (7 bits). Zeros need no writes since the array starts zeroed. Each repeat
        /// advances i by its count minus one because the loop adds the last; 18 with extra bits 5
        /// skips 16 entries.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int total)
        {
            int[] lengths = new int[total];
            for (int i = 0; i < total; i++)
            {
                int symbol = DecodeSymbol(reader, tree);
                if (symbol < 16)
                {
                    lengths[i] = symbol;
                }
                else if (symbol == 16)
                {
                    int repeat = reader.ReadBits(2) + 3;
                    for (int j = 0; j < repeat; j++)
                    {
                        lengths[i + j] = lengths[i - 1];
                    }
                    i += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = reader.ReadBits(3) + 3;
                    i += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = reader.ReadBits(7) + 11;
                    i += zeros - 1;
                }
            }
            return lengths;
        }
    }
    /// <summary>
    /// Serves bits from the stream least-significant first, holding partly used bytes in a 32-bit
    /// buffer and counting consumed bits in Position.
    /// </summary>
    private sealed class BitReader
    {
        private uint bitBuffer;
        private int bitsUsed;
        private int bitsInBuffer;
        private System.IO.Stream stream;
        internal long Position;
        internal BitReader(System.IO.Stream input)
        {
            this.stream = input;
        }
        /// <summary>
        /// Loads whole bytes above the unread bits until count bits are available, returns them
        /// masked, then drops consumed bits. With 8 bits loaded, 5 used and count 4, one byte is
        /// loaded (16 bits), bits 5 to 8 are returned, and the 9 used bits are shifted out, leaving
        /// 7 unread. At end of stream ReadByte returns -1 and the checked cast throws
        /// OverflowException.
        /// </summary>
        internal int ReadBits(int count)
        {
            this.Position += count;
            int needed = count - (this.bitsInBuffer - this.bitsUsed);
            while (needed > 0)
            {
                this.bitBuffer |= checked((uint)this.stream.ReadByte()) << this.bitsInBuffer;
                this.bitsInBuffer += 8;
                needed -= 8;
            }
            int result = (int)(this.bitBuffer >> this.bitsUsed) & ((1 << count) - 1);
            this.bitsUsed += count;
            if (this.bitsInBuffer == this.bitsUsed)
            {
                this.bitsInBuffer = this.bitsUsed = 0;
                this.bitBuffer = 0u;
                return result;
            }
            if (this.bitsUsed >= 8)
            {
                this.bitBuffer >>= this.bitsUsed;
                this.bitsInBuffer -= this.bitsUsed;
                this.bitsUsed = 0;
            }
            return result;
        }
        /// <summary>
        /// Discards every buffered unread bit, counting them in Position, so the next read starts
        /// with a fresh stream byte.
        /// </summary>
        internal void AlignToByte()
        {
            if (this.bitsInBuffer != this.bitsUsed)
            {
                this.Position += this.bitsInBuffer - this.bitsUsed;
            }
            this.bitsInBuffer = this.bitsUsed = 0;
            this.bitBuffer = 0u;
        }
        /// <summary>
        /// Reads raw bytes straight from the stream, bypassing the bit buffer, which is why it runs
        /// after AlignToByte has emptied that buffer; Position advances 8 bits per byte.
        /// </summary>
        internal int ReadBytes(byte[] buffer, int offset, int count)
        {
            int read = this.stream.Read(buffer, offset, count);
            this.Position += read << 3;
            return read;
        }
    }
    /// <summary>
    /// Ring buffer of the last Size output bytes; position is the next write index and wraps to 0.
    /// </summary>
    private sealed class OutputWindow
    {
        private byte[] buffer;
        private int position;
        internal int Size;
        /// <summary>
        /// Count of every byte ever written, not bounded by Size.
        /// </summary>
        internal long TotalWritten;
        internal OutputWindow(int size)
        {
            this.Size = size;
            this.buffer = new byte[size];
        }
        internal void WriteByte(byte value)
        {
            this.buffer[this.position++] = value;
            if (this.position >= this.Size)
            {
                this.position = 0;
            }
            this.TotalWritten++;
        }
        internal void Write(byte[] data, int offset, int count)
        {
            this.TotalWritten += count;
            // A write at least as large as the ring keeps only its last Size bytes, which fill the
            // array exactly and leave position at 0.
            if (count >= this.Size)
            {
                Array.Copy(data, offset + count - this.Size, this.buffer, 0, this.Size);
                this.position = 0;
                return;
            }
            // Split write: the first part fills to the end of the array and the rest wraps to
            // index 0. With Size 10, position 8 and count 5, two bytes go to 8 and 9, three to 0
            // through 2, and position becomes 3.
            if (this.position + count > this.Size)
            {
                int first = this.Size - this.position;
                int rest = this.position + count - this.Size;
                Array.Copy(data, offset, this.buffer, this.position, first);
                Array.Copy(data, offset + first, this.buffer, 0, rest);
                this.position = rest;
                return;
            }
            Array.Copy(data, offset, this.buffer, this.position, count);
            this.position += count;
            if (this.position == this.Size)
            {
                this.position = 0;
            }
        }
        /// <summary>
        /// Returns a new array of length bytes starting distance bytes before the write position,
        /// in output order.
        /// </summary>
        internal byte[] Read(int distance, int length)
        {
            byte[] result = new byte[length];
            if (this.position >= distance)
            {
                Array.Copy(this.buffer, this.position - distance, result, 0, length);
                return result;
            }
            // The start lies before the ring's wrap point. tailLength is how many bytes sit at the
            // tail of the buffer.
            int tailLength = distance - this.position;
            // With Size 10, position 3, distance 5 and length 4, tailLength is 2, so bytes 8 and 9
            // are followed by bytes 0 and 1.
            if (tailLength >= length)
            {
                Array.Copy(this.buffer, this.Size - tailLength, result, 0, length);
            }
            else
            {
                Array.Copy(this.buffer, this.Size - tailLength, result, 0, tailLength);
                Array.Copy(this.buffer, 0, result, tailLength, length - tailLength);
            }
            return result;
        }
    }
}
