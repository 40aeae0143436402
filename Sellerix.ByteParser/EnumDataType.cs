using System;
using System.IO;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// Writes an enum as its Int64 value; its view text is the member name.
    /// </summary>
    public class EnumDataType<T> : DataType<T> where T : struct, Enum
    {
        public static readonly EnumDataType<T> Instance = new EnumDataType<T>();

        public override void WriteData(BinaryWriter writer, T data)
        {
            writer.Write(Convert.ToInt64(data));
        }

        protected override T Read(BinaryReader reader)
        {
            return (T)Enum.ToObject(typeof(T), reader.ReadInt64());
        }

        public override T CustomParse(string value)
        {
            return Enum.Parse<T>(value);
        }
    }
}
