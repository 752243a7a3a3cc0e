using System;
using System.IO;

namespace ValviRex.Core.Example
{
    internal static class Program
    {
        /// <summary>
        /// Writes what the inflater decodes from the file named by the first argument to standard output.
        /// </summary>
        private static void Main(string[] args)
        {
            using (Stream input = File.OpenRead(args[0]))
            using (Stream output = Console.OpenStandardOutput())
            {
                Inflater.Inflate(input, output);
            }
        }
    }
}
