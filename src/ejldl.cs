using System;

/// <summary>
/// The code length of one symbol and the canonical Huffman code that kpmkd assigns to it.
/// </summary>
internal struct ejldn
{
    internal int ciovq;
    internal int Code;
}

/// <summary>
/// A node of a decoding tree: a leaf holds a symbol, an inner node a child for each bit.
/// </summary>
internal sealed class ejldo
{
    internal bool ciovf;
    internal int ciovq;
    internal ejldo ciovg;
    internal ejldo ciovr;
}

/// <summary>
/// The decoding trees of one block: literal/length in ciovf, distance in ciovq.
/// </summary>
internal sealed class ejldp
{
    internal ejldo ciovf;
    internal ejldo ciovq;
}

/// <summary>
/// The Huffman tables of the stream format (RFC 1951 3.2.2 to 3.2.7).
/// </summary>
internal static class ejldl
{
    internal static readonly int[] ciovl = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
    internal static readonly int[] ciovo =
    {
        1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073,
        4097, 6145, 8193, 12289, 16385, 24577
    };
    internal static readonly int[] ciovp =
    {
        0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13
    };
    internal static readonly ejldp ciovk;
    static ejldl()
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
        ciovk = ejldl.kpmke(ejldl.kpmkc(literalLengths), ejldl.kpmkc(distanceLengths));
    }
    internal static void kpmkh(int symbol, out int baseLength, out int extraBits)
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
    internal static void kpmkd(ejldn[] codes)
    {
        int maxLength = 0;
        foreach (ejldn code in codes)
        {
            maxLength = Math.Max(maxLength, code.ciovq);
        }
        int[] counts = new int[maxLength + 1];
        foreach (ejldn code in codes)
        {
            if (code.ciovq > 0)
            {
                counts[code.ciovq]++;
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
            if (codes[i].ciovq > 0)
            {
                codes[i].Code = next[codes[i].ciovq]++;
            }
        }
    }
    internal static ejldn[] kpmkc(int[] lengths)
    {
        ejldn[] codes = new ejldn[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            codes[i].ciovq = lengths[i];
        }
        ejldl.kpmkd(codes);
        return codes;
    }
    internal static ejldo kpmkf(ejldn[] codes)
    {
        ejldo root = new ejldo();
        for (int symbol = 0; symbol < codes.Length; symbol++)
        {
            ejldo node = root;
            // The code's most significant bit is read first, so it picks the child at the top.
            for (int bit = codes[symbol].ciovq - 1; bit >= 0; bit--)
            {
                if (((codes[symbol].Code >> bit) & 1) > 0)
                {
                    node = node.ciovg ?? (node.ciovg = new ejldo());
                }
                else
                {
                    node = node.ciovr ?? (node.ciovr = new ejldo());
                }
            }
            if (codes[symbol].ciovq > 0)
            {
                node.ciovf = true;
                node.ciovq = symbol;
            }
        }
        return root;
    }
    internal static ejldp kpmke(ejldn[] literalLengths, ejldn[] distances)
    {
        return new ejldp { ciovf = ejldl.kpmkf(literalLengths), ciovq = ejldl.kpmkf(distances) };
    }
}
