using Shop;
using Xunit;

namespace Sellerix.ByteParser.Tests
{
    public class DataTypeTests
    {
        /// <summary>
        /// Writes every value back to back into one stream.
        /// </summary>
        private static byte[] Write<T>(DataType<T> dataType, params T[] values)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (var value in values)
                dataType.WriteData(writer, value);
            return stream.ToArray();
        }

        [Fact]
        public void OrderRoundTripsAndLeavesDefaultsOut()
        {
            var full = new Order { Id = "A1", Count = 3, Status = Status.Paid, Total = new Money { Cents = 150, Currency = "EUR" }, Note = "gift" };
            var bare = new Order { Id = "B2" };
            var bytes = Write(OrderDataType.Instance, full, bare);

            // The second object's mask byte holds only Id's flag.
            var bareBytes = Write(OrderDataType.Instance, bare);
            // Only Id differs from its default. Five flags fit one byte, so the high bit stays
            // clear.
            Assert.Equal(0b00001, bareBytes[0]);

            var reader = new BinaryReader(new MemoryStream(bytes));
            var first = OrderDataType.Instance.ReadData(reader);
            var second = OrderDataType.Instance.ReadData(reader);
            // Ending exactly at the last byte shows each read consumed only its own object.
            Assert.Equal(bytes.Length, reader.BaseStream.Position);
            Assert.Equal(("A1", 3, Status.Paid, 150L, "EUR", "gift"), (first.Id, first.Count, first.Status, first.Total.Cents, first.Total.Currency, first.Note));
            // Absent fields read as defaults. Status has no member 0, yet a missing Status reads
            // as (Status)0.
            Assert.Equal(("B2", 0, (Status)0, default(Money), null), (second.Id, second.Count, second.Status, second.Total, second.Note));
        }

        [Fact]
        public void OrderRequiresId()
        {
            // A null required Id throws on write.
            Assert.Throws<Exception>(() => Write(OrderDataType.Instance, new Order { Id = null! }));

            // A mask with only Count's flag, an Int32 payload.
            var bytes = new byte[] { 0b00010, 4, 0, 0, 0, 7, 0, 0, 0 };
            var reader = new BinaryReader(new MemoryStream(bytes));
            var error = Assert.Throws<Exception>(() => OrderDataType.Instance.ReadData(reader));
            // The error message names the missing property in quotes.
            Assert.Contains("'Id'", error.Message);
        }

        [Fact]
        public void ReaderOfOtherVersionStaysInStep()
        {
            // Wide's eight flags take two mask bytes; Narrow must consume both and skip C to H.
            var bytes = Write(WideDataType.Instance, new Wide { A = 1, B = 2, H = 8 }, new Wide { A = 3, C = 5 });
            var reader = new BinaryReader(new MemoryStream(bytes));
            var first = NarrowDataType.Instance.ReadData(reader);
            var second = NarrowDataType.Instance.ReadData(reader);
            // second.B is 0 because that Wide left B at its default.
            Assert.Equal((1, 2, 3, 0), (first.A, first.B, second.A, second.B));
            Assert.Equal(bytes.Length, reader.BaseStream.Position);

            bytes = Write(NarrowDataType.Instance, new Narrow { A = 1, B = 2 });
            var wide = WideDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes)));
            // Narrow's mask holds two flags, so Wide leaves C to H at their defaults.
            Assert.Equal((1, 2, 0, 0), (wide.A, wide.B, wide.C, wide.H));

            bytes = Write(WideDataType.Instance, new Wide { H = 8 });
            // H is the eighth flag, carried in the second mask byte.
            Assert.Equal(8, WideDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes))).H);
        }

        [Fact]
        public void MoneyWritesInOrderAndParsesItsViewString()
        {
            var money = new Money { Cents = 150, Currency = "EUR" };
            var bytes = Write(MoneyDataType.Instance, money);
            var reader = new BinaryReader(new MemoryStream(bytes));
            // This Money carries no mask or size: Cents, then Currency, in declaration order.
            Assert.Equal(150L, reader.ReadInt64());
            Assert.Equal("EUR", reader.ReadString());
            Assert.Equal(money, MoneyDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes))));

            var stream = new MemoryStream();
            Assert.Throws<Exception>(() => MoneyDataType.Instance.WriteData(new BinaryWriter(stream), new Money { Cents = 1 }));
            // The failed write with a null Currency leaves the caller's stream empty.
            Assert.Equal(0, stream.Length);

            Assert.Equal("150,EUR", MoneyDataType.Instance.ToViewString(money));
            Assert.Equal(money, MoneyDataType.Instance.CustomParse("150,EUR"));
            // Nothing after the separator parses as an empty string, not null.
            Assert.Equal(new Money { Cents = 150, Currency = "" }, MoneyDataType.Instance.CustomParse("150,"));
            Assert.Equal(",", MoneyDataType.Instance.ToViewStringSeparator);
        }

        [Fact]
        public void ConstructorBuiltTypesRoundTrip()
        {
            var line = new Line("SKU-1", 4);
            var bytes = Write(LineDataType.Instance, line);
            Assert.Equal(line, LineDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes))));

            bytes = Write(FixedDataType.Instance, new Fixed("pin", 9));
            var value = FixedDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes)));
            // The constructor takes name before x, the reverse of the property order, yet the
            // values still land correctly.
            Assert.Equal((9, "pin"), (value.X, value.Name));
        }

        [Fact]
        public void EmptyTypeWritesNothing()
        {
            var bytes = Write(EmptyDataType.Instance, new Empty());
            // With no properties there is no mask byte and no size.
            Assert.Empty(bytes);
            Assert.NotNull(EmptyDataType.Instance.ReadData(new BinaryReader(new MemoryStream(bytes))));
        }
    }
}
