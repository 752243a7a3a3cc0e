using System;

/// <summary>
/// The code length of one symbol and the canonical Huffman code that AssignCodes assigns to it.
/// </summary>
internal struct HuffmanCode
{
    internal int Length;
    internal int Code;
}

/// <summary>
/// A node of a decoding tree: a leaf holds a symbol, an inner node a child for each bit.
/// </summary>
internal sealed class HuffmanNode
{
    internal bool IsLeaf;
    internal int Symbol;
    internal HuffmanNode One;
    internal HuffmanNode Zero;
}

/// <summary>
/// The decoding trees of one block: literal/length in LiteralLengthTree, distance in DistanceTree.
/// </summary>
internal sealed class BlockTrees
{
    internal HuffmanNode LiteralLengthTree;
    internal HuffmanNode DistanceTree;
}

/// <summary>
/// The Huffman tables of the stream format (RFC 1951 3.2.2 to 3.2.7).
/// </summary>
internal static class InflaterTables
{
    internal static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
    internal static readonly int[] DistanceBase =
    {
        1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073,
        4097, 6145, 8193, 12289, 16385, 24577
    };
    internal static readonly int[] DistanceExtraBits =
    {
        0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13
    };
    internal static readonly BlockTrees FixedTrees;
    static InflaterTables()
    {
        int[] literalLengths = new int[288];
        for (int i = 0; i < literalLengths.Length; i++)
        {
            literalLengths[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8;
        }
        int[] distanceLengths = new int[30];
        for (int i = 0; i < distanceLengths.Length; i++)
        {
            distanceLengths[i] = 5;
        }
        FixedTrees = CreateTrees(CreateCodes(literalLengths), CreateCodes(distanceLengths));
    }
    internal static void GetLength(int symbol, out int baseLength, out int extraBits)
    {
        // Symbols 257 to 264 stand for lengths 3 to 10, 285 for 258; from 265 on, every four
        // symbols take one more extra bit and double the step.
        if (symbol == 285)
        {
            baseLength = 258;
            extraBits = 0;
            return;
        }
        if (symbol < 265)
        {
            baseLength = symbol - 254;
            extraBits = 0;
            return;
        }
        int n = symbol - 261;
        extraBits = n / 4;
        baseLength = ((4 + n % 4) << extraBits) + 3;
    }
    internal static void AssignCodes(HuffmanCode[] codes)
    {
        int maxLength = 0;
        foreach (HuffmanCode code in codes)
        {
            maxLength = Math.Max(maxLength, code.Length);
        }
        int[] counts = new int[maxLength + 1];
        foreach (HuffmanCode code in codes)
        {
            if (code.Length > 0)
            {
                counts[code.Length]++;
            }
        }
        // The first code of each length follows the last code of the length before it.
        int[] next = new int[maxLength + 1];
        int value = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            value = (value + counts[bits - 1]) << 1;
            next[bits] = value;
        }
        for (int i = 0; i < codes.Length; i++)
        {
            if (codes[i].Length > 0)
            {
                codes[i].Code = next[codes[i].Length]++;
            }
        }
    }
    internal static HuffmanCode[] CreateCodes(int[] lengths)
    {
        HuffmanCode[] codes = new HuffmanCode[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            codes[i].Length = lengths[i];
        }
        AssignCodes(codes);
        return codes;
    }
    internal static HuffmanNode BuildTree(HuffmanCode[] codes)
    {
        HuffmanNode root = new HuffmanNode();
        for (int symbol = 0; symbol < codes.Length; symbol++)
        {
            HuffmanNode node = root;
            // The code's most significant bit is read first, so it picks the child at the top.
            for (int bit = codes[symbol].Length - 1; bit >= 0; bit--)
            {
                if (((codes[symbol].Code >> bit) & 1) > 0)
                {
                    node = node.One ?? (node.One = new HuffmanNode());
                }
                else
                {
                    node = node.Zero ?? (node.Zero = new HuffmanNode());
                }
            }
            if (codes[symbol].Length > 0)
            {
                node.IsLeaf = true;
                node.Symbol = symbol;
            }
        }
        return root;
    }
    internal static BlockTrees CreateTrees(HuffmanCode[] literalLengths, HuffmanCode[] distances)
    {
        return new BlockTrees { LiteralLengthTree = BuildTree(literalLengths), DistanceTree = BuildTree(distances) };
    }
}
