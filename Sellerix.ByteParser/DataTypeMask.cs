using System;
using System.IO;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// Writes which properties are present, seven flags to a byte, the high bit set where another
    /// byte follows. An empty mask writes no byte.
    /// </summary>
    public static class DataTypeMask
    {
        private const int FlagsPerByte = 7;

        private const byte MoreBytes = 0x80;

        public static void WriteMask(BinaryWriter writer, Span<bool> mask)
        {
            for (int start = 0; start < mask.Length; start += FlagsPerByte)
            {
                byte value = start + FlagsPerByte < mask.Length ? MoreBytes : (byte)0;
                for (int bit = 0; bit < FlagsPerByte && start + bit < mask.Length; bit++)
                {
                    if (mask[start + bit])
                        value |= (byte)(1 << bit);
                }
                writer.Write(value);
            }
        }

        /// <summary>
        /// Consumes every byte the writer wrote; flags past the span are dropped, and flags the
        /// writer did not have stay false.
        /// </summary>
        public static void ReadMask(BinaryReader reader, Span<bool> mask)
        {
            int start = 0;
            byte value;
            do
            {
                value = reader.ReadByte();
                for (int bit = 0; bit < FlagsPerByte && start + bit < mask.Length; bit++)
                {
                    mask[start + bit] = (value & (1 << bit)) != 0;
                }
                start += FlagsPerByte;
            }
            while ((value & MoreBytes) != 0);
        }
    }
}
