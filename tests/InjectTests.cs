using Shop;
using Shop.Dtos;
using Shop.More;
using Xunit;

namespace Sellerix.ByteParser.Tests
{
    public class InjectTests
    {
        [Fact]
        public void InjectedMethodReturnsTheNamedDataTypes()
        {
            var expected = new IDataType[] { CustomerDataType.Instance, PointDataType.Instance, TagDataType.Instance, OrderDataType.Instance };
            // Compared as sets because order is not asserted; the length check rules out
            // duplicates.
            Assert.Equal(expected.ToHashSet(), Registry.All().ToHashSet());
            Assert.Equal(4, Registry.All().Length);
            Assert.Empty(Registry.None());

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            CustomerDataType.Instance.WriteData(writer, new Customer { Name = "Ann" });
            PointDataType.Instance.WriteData(writer, new Point { X = 1, Y = 2 });
            TagDataType.Instance.WriteData(writer, new Tag { Text = "new" });
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            // Reads follow write order; each one consumes only its own object's bytes.
            Assert.Equal("Ann", CustomerDataType.Instance.ReadData(reader).Name);
            Assert.Equal(new Point { X = 1, Y = 2 }, PointDataType.Instance.ReadData(reader));
            Assert.Equal("new", TagDataType.Instance.ReadData(reader).Text);
        }
    }
}
