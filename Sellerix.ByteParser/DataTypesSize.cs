using System.IO;

namespace Sellerix.ByteParser
{
    /// <summary>
    /// The payload length that lets a reader skip the fields it does not know.
    /// </summary>
    public static class DataTypesSize
    {
        public static void WriteSize(BinaryWriter writer, int size)
        {
            writer.Write(size);
        }

        public static int ReadSize(BinaryReader reader)
        {
            return reader.ReadInt32();
        }
    }
}
