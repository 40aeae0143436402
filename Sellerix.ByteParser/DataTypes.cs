using System;
using System.IO;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// The data types of the built-in types, each named by its CLR name.
    /// </summary>
    public static class DataTypes
    {
        /// <summary>
        /// BinaryWriter stores a bool as one byte.
        /// </summary>
        public static readonly DataType<bool> Boolean = new BuiltInDataType<bool>((w, v) => w.Write(v), r => r.ReadBoolean());

        public static readonly DataType<byte> Byte = new BuiltInDataType<byte>((w, v) => w.Write(v), r => r.ReadByte());

        public static readonly DataType<sbyte> SByte = new BuiltInDataType<sbyte>((w, v) => w.Write(v), r => r.ReadSByte());

        /// <summary>
        /// A char goes through the writer's encoding, so the reader must use the same encoding.
        /// </summary>
        public static readonly DataType<char> Char = new BuiltInDataType<char>((w, v) => w.Write(v), r => r.ReadChar());

        /// <summary>
        /// This and the other integer and float types are fixed-width and little-endian.
        /// </summary>
        public static readonly DataType<short> Int16 = new BuiltInDataType<short>((w, v) => w.Write(v), r => r.ReadInt16());

        public static readonly DataType<ushort> UInt16 = new BuiltInDataType<ushort>((w, v) => w.Write(v), r => r.ReadUInt16());

        public static readonly DataType<int> Int32 = new BuiltInDataType<int>((w, v) => w.Write(v), r => r.ReadInt32());

        public static readonly DataType<uint> UInt32 = new BuiltInDataType<uint>((w, v) => w.Write(v), r => r.ReadUInt32());

        public static readonly DataType<long> Int64 = new BuiltInDataType<long>((w, v) => w.Write(v), r => r.ReadInt64());

        public static readonly DataType<ulong> UInt64 = new BuiltInDataType<ulong>((w, v) => w.Write(v), r => r.ReadUInt64());

        public static readonly DataType<float> Single = new BuiltInDataType<float>((w, v) => w.Write(v), r => r.ReadSingle());

        public static readonly DataType<double> Double = new BuiltInDataType<double>((w, v) => w.Write(v), r => r.ReadDouble());

        /// <summary>
        /// A decimal takes sixteen bytes.
        /// </summary>
        public static readonly DataType<decimal> Decimal = new BuiltInDataType<decimal>((w, v) => w.Write(v), r => r.ReadDecimal());

        /// <summary>
        /// Written as a 7-bit encoded length followed by UTF-8 bytes. BinaryWriter throws
        /// ArgumentNullException for a null string.
        /// </summary>
        public static readonly DataType<string> String = new BuiltInDataType<string>((w, v) => w.Write(v), r => r.ReadString());

        /// <summary>
        /// Wraps a pair of BinaryWriter and BinaryReader delegates. It is private, so the fields
        /// above are its only instances.
        /// </summary>
        private class BuiltInDataType<T> : DataType<T>
        {
            private readonly Action<BinaryWriter, T> write;

            private readonly Func<BinaryReader, T> read;

            public BuiltInDataType(Action<BinaryWriter, T> write, Func<BinaryReader, T> read)
            {
                this.write = write;
                this.read = read;
            }

            public override void WriteData(BinaryWriter writer, T data)
            {
                write(writer, data);
            }

            protected override T Read(BinaryReader reader)
            {
                return read(reader);
            }
        }
    }
}
