using Sellerix.ByteParser;
using Sellerix.ByteParser.Generator.Attributes;

[assembly: GenerateDataType(typeof(Example.Order))]

namespace Example
{
    /// <summary>
    /// Both types implement IBaseDTO, so InjectDataTypes("Example") lists their data types.
    /// </summary>
    public struct Money : IBaseDTO { public long Cents { get; set; } public string Currency { get; set; } }

    public class Order : IBaseDTO { public required string Id { get; set; } public Money Total { get; set; } }

    public static partial class Program
    {
        [InjectDataTypes("Example")]
        public static partial IDataType[] All();

        public static void Main(string[] args)
        {
            foreach (var dataType in All())
                Console.WriteLine(dataType.GetType().Name);

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < args.Length; i++)
                OrderDataType.Instance.WriteData(writer, new Order { Id = $"order-{i + 1}", Total = MoneyDataType.Instance.CustomParse(args[i]) });
            Console.WriteLine(Convert.ToHexString(stream.ToArray()));

            stream.Position = 0;
            var reader = new BinaryReader(stream);
            // Each ReadData consumes exactly one Order's bytes, so the loop ends at the stream's
            // end.
            while (stream.Position < stream.Length)
            {
                var order = OrderDataType.Instance.ReadData(reader);
                Console.WriteLine($"{order.Id}: {MoneyDataType.Instance.ToViewString(order.Total)}");
            }
        }
    }
}
