using System;
using System.Globalization;
using System.IO;

namespace Sellerix.ByteParser
{
    public abstract class DataType<T> : IDataType
    {
        public abstract void WriteData(BinaryWriter writer, T data);

        protected abstract T Read(BinaryReader reader);

        public T ReadData(BinaryReader reader)
        {
            return Read(reader);
        }

        public virtual string ToViewString(T data)
        {
            // Invariant culture keeps view strings the same on every machine, so 1.5 is always
            // "1.5".
            return Convert.ToString(data, CultureInfo.InvariantCulture);
        }

        public virtual T CustomParse(string value)
        {
            // Parses with the same invariant culture, so it reads back what ToViewString wrote.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
